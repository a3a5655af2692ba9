/*
 * Fades a loading overlay's CanvasGroup in and out and can show one of three scene-specific
 * loading screens. Awake stores the most recently woken component in the static Instance and hides
 * all three screens. Every show and hide path goes through Fade, which cancels any running fade so
 * one coroutine drives alpha at a time. Fades use unscaled time, so they run even at timeScale 0,
 * and a full fade takes about one second.
 */
using Quadanor;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.UI
{
    public class LoadingFX : MonoBehaviour
    {
        public static LoadingFX Instance;

        public CanvasGroup FXCG;
        public GameObject FXGO;

        public GameObject Scene1_Loadscreen;
        public GameObject Scene2_Loadscreen;
        public GameObject Scene3_Loadscreen;

        private Coroutine m_fadeCoroutineInstance;

        public void Awake()
        {
            Instance = this;
            Scene1_Loadscreen.SetActive(false);
            Scene2_Loadscreen.SetActive(false);
            Scene3_Loadscreen.SetActive(false); 
        }

        public void Show(bool instant = false)
        {
            Fade(true, instant);
        }

        /// <summary>
        /// Indexes 1 to 3 activate the matching screen, and any other index hides all three. The
        /// fade-in starts after delay seconds.
        /// </summary>
        public void ShowSceneLoader(int sceneIndex, bool instant = false, float delay = 0)
        {
            switch (sceneIndex)
            {
                case 1:
                    Scene1_Loadscreen.SetActive(true);
                    Scene2_Loadscreen.SetActive(false);
                    Scene3_Loadscreen.SetActive(false);
                    break;
                case 2:
                    Scene1_Loadscreen.SetActive(false);
                    Scene2_Loadscreen.SetActive(true);
                    Scene3_Loadscreen.SetActive(false);
                    break;
                case 3:
                    Scene1_Loadscreen.SetActive(false);
                    Scene2_Loadscreen.SetActive(false);
                    Scene3_Loadscreen.SetActive(true);
                    break;
                default:
                    Scene1_Loadscreen.SetActive(false);
                    Scene2_Loadscreen.SetActive(false);
                    Scene3_Loadscreen.SetActive(false);
                    break;
            }
            // This delay coroutine is not stored, so a Fade or Hide called during the wait does
            // not cancel it, and its fade-in still starts when the delay ends.
            StartCoroutine(ShowWithDelay(delay, instant));
        }

        public void HideSceneLoader(bool instant = false, float delay = 0)
        {
            StartCoroutine(HideWithDelay(delay, instant));
        }

        private IEnumerator ShowWithDelay(float delay, bool instant)
        {
            yield return new WaitForSeconds(delay);
            Fade(true, instant);
        }
    

        private IEnumerator HideWithDelay(float delay, bool instant)
        {
            yield return new WaitForSeconds(delay);
            Fade(false, instant);
        }


        public void Hide(bool instant = false)
        {
            Fade(false, instant);
        }

        private void Fade(bool state, bool instant)
        {
            // Stopping the earlier fade keeps two coroutines from fighting over alpha. The new
            // fade starts from the current alpha, so a fade reversed midway continues from where
            // it was.
            if (m_fadeCoroutineInstance != null)
            {
                StopCoroutine(m_fadeCoroutineInstance);
            }

            m_fadeCoroutineInstance = StartCoroutine(FadeCoroutine(state, instant));
        }

        private IEnumerator FadeCoroutine(bool state, bool instant)
        {
            if (state)
            {
                // The overlay is activated before fading in so it is visible throughout; on
                // fade-out it is deactivated only after alpha reaches 0.
                FXGO.SetActive(true);
            }

            var alpha = Mathf.Clamp(FXCG.alpha, 0f, 1f);
            var target = state ? 1 : 0;
            var sign = state ? 1 : -1;

            if (instant)
            {
                FXCG.alpha = target;
            }
            else
            {
                while (alpha != target)
                {
                    // Alpha moves by one unit per second of unscaled time. For example, fading in
                    // from 0.4 at 1/60 s per frame takes 36 frames, and clamping lands exactly on
                    // the target so the loop ends.
                    alpha = Mathf.Clamp(alpha + Time.unscaledDeltaTime * sign, 0f, 1f);
                    FXCG.alpha = alpha;
                    yield return null;
                }
            }

            if (!state)
            {
                FXGO.SetActive(false);
            }

            // Cleared on completion so the next Fade does not try to stop a finished coroutine.
            m_fadeCoroutineInstance = null;
        }
    }
}
