using Quadanor.Core;
using Quadanor.Riddlord.Managers;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Quadanor.Riddlord.CutScene
{
    public class CreditsController : CutSceneBase
    {
        /// <summary>
        /// Credits rectTransform.
        /// </summary>
        public RectTransform Credits;

        /// <summary>
        /// Viewport rectTransform.
        /// </summary>
        public RectTransform Viewport;

        /// <summary>
        /// Text witch credits.
        /// </summary>
        public Text CreditsText;

        /// <summary>
        /// The progress.
        /// </summary>
        public float Progress;

        /// <summary>
        /// The speed.
        /// </summary>
        public float Speed = 1;

        #region Unity events
        protected override void Start()
        {
            base.Start();

            // Upper-cased once at start, so later text changes are not upper-cased.
            CreditsText.text = CreditsText.text.ToUpper();

            // Coroutine
            StartCoroutine(CreditsCoroutine());
        }
        #endregion

        /// <summary>
        /// Shows the text of credits from bottom to top.
        /// </summary>
        /// <returns>Coroutine enumerator.</returns>
        private IEnumerator CreditsCoroutine()
        {
            // Color setup
            var creditsColor = CreditsText.color;
            // Hidden until the UI hierarchy is built, so the text does not flash at its editor
            // position.
            creditsColor.a = 0;
            CreditsText.color = creditsColor;

            // Wait for builds UI hierarchy
            yield return null;
            Debug.Log(-Credits.sizeDelta.y / 2 + " : " + Viewport.sizeDelta.y / 2);
            // Starts just below the viewport and ends just above it. Example: credits 2000 tall
            // and viewport 1000 give yMin = -1000 - 500 = -1500 and yMax = 1500.
            var yMin = -Credits.sizeDelta.y / 2 - Viewport.sizeDelta.y / 2;
            var yMax = -yMin;
            var y = yMin;

            // Move credits on start position
            Credits.anchoredPosition = new Vector2(Credits.anchoredPosition.x, yMin);

            // Make text visible
            creditsColor.a = 1;
            CreditsText.color = creditsColor;

            Progress = 0;
            // Clamp makes y land exactly on yMax, so InverseLerp returns exactly 1 and the loop
            // ends. Speed is in units per second.
            while (Progress != 1)
            {
                y = Mathf.Clamp(y + Time.deltaTime * Speed, yMin, yMax);
                Credits.anchoredPosition = new Vector2(Credits.anchoredPosition.x, y);
                Progress = Mathf.InverseLerp(yMin, yMax, y);
                yield return null;
            }

            // Complete cut scene
            NextScene();
        }
    }
}
