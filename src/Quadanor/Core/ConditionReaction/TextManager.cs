/*
 * DisplayMessage keeps a queue sorted by start time, and Update shows the earliest due message,
 * which replaces any text still showing, then blanks the Text once clearTime passes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Quadanor.Core.ConditionReaction
{
	/// <summary>
	/// Shows messages in its Text in the order of their start times, clearing each after a display time that grows
	/// with its length.
	/// </summary>
	public class TextManager : MonoBehaviour
	{
		public Text text;
		public float displayTimePerCharacter = 0.1f;
		public float additionalDisplayTime = 0.5f;

		private struct Instruction
		{
			public string message;
			public Color textColor;
			public float startTime;
		}

		private readonly List<Instruction> instructions = new List<Instruction>();
		private float clearTime;

		public void DisplayMessage(string message, Color textColor, float delay)
		{
			Instruction newInstruction = new Instruction { message = message, textColor = textColor, startTime = Time.time + delay };

			// Inserting before the first later start keeps the list sorted and keeps equal start
			// times in call order; -1 means none is later, so the new message is appended.
			int index = instructions.FindIndex(x => x.startTime > newInstruction.startTime);
			instructions.Insert(index < 0 ? instructions.Count : index, newInstruction);
		}

		private void Update()
		{
			if (instructions.Count > 0 && Time.time >= instructions[0].startTime)
			{
				text.text = instructions[0].message;
				text.color = instructions[0].textColor;
				// With the defaults, a 9-character message stays 9 × 0.1 + 0.5 = 1.4 seconds.
				clearTime = Time.time + instructions[0].message.Length * displayTimePerCharacter + additionalDisplayTime;
				instructions.RemoveAt(0);
			}
			else if (Time.time >= clearTime)
			{
				text.text = string.Empty;
			}
		}
	}
}
