/*
 * Tracks progress of a cut. Each OnAnimationProgress call adds CutSpeed times the frame time and
 * feeds the 0 to 1 ratio to RopeAnimator's Cut parameter. When the maximum is reached it raises
 * OnComplete. Instance is the last instance to wake.
 */
using Quadanor;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Quadanor.Riddlord.Interactions
{
    public class KnifeCardboardCut : MonoBehaviour
    {
        public static KnifeCardboardCut Instance { get; private set; }

        public UnityEvent OnComplete;

        public bool IsComplete;
        public bool FlyFromOutroSpace;
        public Animator RopeAnimator;

        public float CutProgress = 0;
        public float CutProgressMax = 10;
        public float CutSpeed = 1;


        public void Awake()
        {
            Instance = this;
        }

        public void ActivateFlyState(bool state)
        {
            FlyFromOutroSpace = state;
        }

        public void OnAnimationProgress()
        {
            if (IsComplete) return;
            // With CutSpeed 1 and CutProgressMax 10, it takes 10 seconds of per-frame calls to
            // finish; IsComplete then blocks any further progress.
            CutProgress = Mathf.Clamp(CutProgress + CutSpeed * Time.deltaTime, 0, CutProgressMax);
            RopeAnimator.SetFloat("Cut", CutProgress / CutProgressMax);
            if (CutProgress >= CutProgressMax)
            {
                IsComplete = true;
                if (OnComplete != null) OnComplete.Invoke();
            }
        }
    }
}
