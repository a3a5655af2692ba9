/*
 * Shows a message through the scene's TextManager. The manager is found once in SpecificInit, and
 * each reaction then passes it the text, colour and delay.
 */
using UnityEngine;

namespace Quadanor.Core.ConditionReaction
{
	public class TextReaction : Reaction
	{
		public string message;
		public Color textColor = Color.white;
		public float delay;

        private TextManager textManager;

		protected override void SpecificInit()
		{
			textManager = FindObjectOfType<TextManager>();
		}

		protected override void ImmediateReaction()
		{
            textManager.DisplayMessage(message, textColor, delay);
		}
	}
}
