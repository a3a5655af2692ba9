using System.Collections;
using Quadanor.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Riddlord.Managers
{
    /// <summary>
    /// Shows one pop-up at a time: fills the title, description and icon, activates the panel and hides it after
    /// the given time. A new pop-up replaces the shown one and restarts the timer.
    /// </summary>
    public class PopUpManager : Singleton<PopUpManager>
    {
        public GameObject Panel;
        public Text Title;
        public Text Description;
        public Image Icon;

        private Coroutine m_hideCoroutine;

        public void Show(PopUpType type, string title, string description, float time)
        {
            Show(type, title, description, null, time);
        }

        /// <summary>
        /// The icon is shown only when a sprite is given.
        /// </summary>
        public void Show(PopUpType type, string title, string description, Sprite icon, float time)
        {
            Title.text = title;
            Description.text = description;
            Icon.sprite = icon;
            Icon.enabled = icon != null;

            Panel.SetActive(true);

            if (m_hideCoroutine != null)
            {
                StopCoroutine(m_hideCoroutine);
            }
            m_hideCoroutine = StartCoroutine(HideAfter(time));
        }

        private IEnumerator HideAfter(float time)
        {
            yield return new WaitForSeconds(time);
            Panel.SetActive(false);
            m_hideCoroutine = null;
        }
    }
}
