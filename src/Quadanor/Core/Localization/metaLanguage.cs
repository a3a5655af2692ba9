/*
 * Holds one language's lines, each stored as its ID, an underscore and the text. For example,
 * addLine(3, "Start") puts "3_Start" at index 3.
 */
using System;
using UnityEngine;

namespace Quadanor.Core.Localization
{
	[Serializable]
	public class metaLanguage
	{
		public string[] line;
		public metaLanguage(int lineCount)
		{
			line = new string[lineCount];
		}

		//формат: ID_Name;
		public void addLine(int ID, string Line)
		{
			line[ID] = ID + "_" + Line;
		}
	}
}
