using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Quadanor.Riddlord.Interactions
{
    [ExecuteInEditMode]
    public class HintPaperBehaviour : HintPaperComponents
    {
        public AnimationCurve IlluminationCurve;
        public MeshRenderer PaperRenderer;
        public float IlluminationTargetMax = 1.2f;
        public float IlluminationTargetMin = 0.6f;

        /// <summary>
        /// StartCoroutine cannot run on an inactive object. Requests made while inactive are stored
        /// here and replayed in OnEnable.
        /// </summary>
        private bool animateIlluminationOnActivation = false;
        private bool updateEmissionOnActivation = false;

        public override void SetPatternState(bool state)
        {
            base.SetPatternState(state);
        }

        private void OnEnable()
        {
            // A pending immediate update replaces a pending animation.
            if (updateEmissionOnActivation)
            {
                updateEmissionOnActivation = false;
                animateIlluminationOnActivation = false;
                UpdateEmissionImmediately();
            }

            if (animateIlluminationOnActivation)
            {
                animateIlluminationOnActivation = false;
                StartCoroutine("IlluminationAnimation");
            }
        }

        private void OnDisable()
        {
        }

        public void SetIllumination(bool state)
        {
            // Turning a lit paper off runs the same animation as a fade-out.
            bool wasLit = Illumination;
            Illumination = state;
            if (Illumination || wasLit)
            {
                if (gameObject.activeInHierarchy)
                {
                    // The name-based stop matches the name-based start, so two fades never write
                    // the same material at once.
                    StopCoroutine("IlluminationAnimation");
                    StartCoroutine("IlluminationAnimation");
                }
                else
                {
                    animateIlluminationOnActivation = true;
                }
            }
        }

        /// <summary>
        /// Fades over 2 seconds, since speed 0.5 per second takes lerp from 0 to 1. An active
        /// pattern aims for IlluminationTargetMax and halves the colour intensity. Otherwise it
        /// aims for IlluminationTargetMin and leaves the colour intensity at 1. When unlit it runs
        /// backwards, ending dark with the colour intensity at 1.
        /// </summary>
        private IEnumerator IlluminationAnimation()
        {
            float illuminationTarget = (IsPatternActive) ? IlluminationTargetMax : IlluminationTargetMin;
            float colorIntensityTarget = (IsPatternActive == true) ? 0.5f : 1;
            float lerp = 0;
            float speed = .5f;

            // PaperRenderer needs at least two materials. Index 1 receives all the emission
            // properties.
            PaperRenderer.materials[1].SetFloat("_Emcolortexture", (IsPatternActive) ? 1 : 0);
            while (lerp != 1)
            {
                lerp = Mathf.Clamp(lerp + Time.deltaTime * speed, 0, 1);

                PaperRenderer.materials[1].SetFloat("_Emissivemultiplier", IlluminationCurve.Evaluate(Illumination ? lerp : 1 - lerp) * illuminationTarget);
                float colorIntensity = Mathf.Lerp(1, colorIntensityTarget, Illumination ? lerp : 1 - lerp);
                PaperRenderer.materials[1].SetFloat("_Colorintensity", colorIntensity);
                yield return null;
            }
        }

        public void UpdateEmission()
        {
            if (gameObject.activeInHierarchy)
            {
                UpdateEmissionImmediately();
            }
            else
            {
                updateEmissionOnActivation = true;
            }
        }

        private void UpdateEmissionImmediately()
        {
            PaperRenderer.materials[1].SetFloat("_Emcolortexture", (IsPatternActive) ? 1 : 0);
            // Emission is 0 when unlit. When lit it is the max target with the pattern shown, or
            // the min target without it; only a lit pattern halves the colour intensity.
            PaperRenderer.materials[1].SetFloat("_Emissivemultiplier", (Illumination) ? (IsPatternActive) ? IlluminationTargetMax : IlluminationTargetMin : 0);
            PaperRenderer.materials[1].SetFloat("_Colorintensity", (Illumination && IsPatternActive) ? 0.5f : 1);
        }
    }
}
