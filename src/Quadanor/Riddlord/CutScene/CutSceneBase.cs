using Quadanor.Core;
using Quadanor.Core.Settings;
using Quadanor.Riddlord.Managers;
using UnityEngine;
using UnityEngine.EventSystems;
using static Quadanor.Riddlord.Managers.TransitionManager;

namespace Quadanor.Riddlord.CutScene
{
    /// <summary>
    /// Escape or the skip button leads to LoadOnComplete. Any pointer press shows the skip button
    /// for SkipButtonMaxShowTime seconds.
    /// </summary>
    public class CutSceneBase : MonoBehaviour, IPointerDownHandler
    {
        /// <summary>
        /// Cut scene type.
        /// </summary>
        public Scenes CutSceneType;

        /// <summary>
        /// Skip button states.
        /// </summary>
        public CanvasGroup SkipButtonCG;

        /// <summary>
        /// Skip button show time.
        /// </summary>
        public float SkipButtonShowTime;

        /// <summary>
        /// Skip button show max time.
        /// </summary>
        public float SkipButtonMaxShowTime = 3f;

        /// <summary>
        /// On complete load scene.
        /// </summary>
        [HideInInspector]
        public TransitionManager.Scenes LoadOnComplete;

        /// <summary>
        /// The m_skipping.
        /// </summary>
        private bool m_skipping;

        #region Unity events
        protected virtual void Start()
        {
            SetSkipButtonState(false);
        }

        private void Update()
        {
            // Escape is ignored while a transition is running.
            if (Input.GetKeyDown(KeyCode.Escape) && !Singleton<TransitionManager>.Instance.IsInTransition) {
                Skip();
            }

            // If skip button active
            if (SkipButtonCG.interactable) {
                SkipButtonShowTime += Time.deltaTime;
                if (SkipButtonShowTime >= SkipButtonMaxShowTime) {
                    SetSkipButtonState(false);
                }
            }
        }
        #endregion

        /// <summary>
        /// On skip button pressed.
        /// </summary>
        public void Skip()
        {
            // Repeated presses start only one transition.
            if (m_skipping) {
                return;
            }

            // If first launch return
            if (ApplicationSettings.GetInstance().IsFirstLaunch) {
                return;
            }

            m_skipping = true;
            NextScene();
        }

        /// <summary>
        /// Anywhere pressed.
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerDown(PointerEventData eventData)
        {
            // If first launch return
            if (ApplicationSettings.GetInstance().IsFirstLaunch) {
                return;
            }

            // Each press restarts the visibility timer.
            SkipButtonShowTime = 0;
            SetSkipButtonState(true);
        }

        /// <summary>
        /// Go to location.
        /// </summary>
        public void NextScene()
        {
            Singleton<TransitionManager>.Instance.Transition(LoadOnComplete);
        }

        /// <summary>
        /// Sets the skip button state.
        /// </summary>
        /// <param name="state">New state.</param>
        private void SetSkipButtonState(bool state)
        {
            // When hidden, the button takes no clicks and blocks no raycasts, so presses reach the
            // scene.
            SkipButtonCG.alpha = state ? 1 : 0;
            SkipButtonCG.interactable = state;
            SkipButtonCG.blocksRaycasts = state;
        }
    }
}
