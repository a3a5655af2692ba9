using System.Text;

namespace Quadanor.Core.Texts
{
    /// <summary>
    /// Breaks text into short lines for narrow pop-ups. Text that fits comes back unchanged.
    /// </summary>
    public static class TextFormatter
    {
        /// <summary>
        /// Breaks at spaces so no line is longer than lineLength; a longer word keeps a line of its own.
        /// </summary>
        public static string VerticalWrap(int lineLength, string text)
        {
            if (text.Length <= lineLength)
            {
                return text;
            }

            StringBuilder result = new StringBuilder();
            int lineStart = 0;
            foreach (string word in text.Split(' '))
            {
                if (result.Length > lineStart && result.Length - lineStart + 1 + word.Length > lineLength)
                {
                    result.Append('\n');
                    lineStart = result.Length;
                }
                else if (result.Length > 0)
                {
                    result.Append(' ');
                }
                result.Append(word);
            }
            return result.ToString();
        }

        /// <summary>
        /// Breaks every lineLength characters, for languages written without spaces.
        /// </summary>
        public static string VerticalWrapAsian(int lineLength, string text)
        {
            if (text.Length <= lineLength)
            {
                return text;
            }

            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i += lineLength)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }
                result.Append(text, i, System.Math.Min(lineLength, text.Length - i));
            }
            return result.ToString();
        }
    }
}
