using System.Collections;
using UnityEngine;

namespace Quadanor.Riddlord.CutScene
{
    public class CutSceneAnimation : CutSceneBase
    {
        /// <summary>
        /// The animation for playing.
        /// </summary>
        public Animation Animation;

        #region Unity events
        protected override void Start()
        {
            base.Start();

            StartCoroutine(WaitForAnimation());
        }
        #endregion

        /// <summary>
        /// Waits for animation and next scene.
        /// </summary>
        /// <returns>Coroutine enumerator.</returns>
        private IEnumerator WaitForAnimation()
        {
            // Waits the clip's length in scaled time. The animation itself is not started here.
            yield return new WaitForSeconds(this.Animation.clip.length);
            NextScene();
        }
    }
}
