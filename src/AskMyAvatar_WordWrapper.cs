/*
 * Breaks text into lines that fit a pixel width measured with a SpriteFont, inserting newline
 * characters at spaces. BreakLine separately finds a break length from character counts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AskMyAvatar
{
    public static class WordWrapper
    {
        static string NEW_LINE = "\n";

        public static string WordWrap(string text, int max_width, SpriteFont font)
        {
            if (max_width < 1)
            {
                return text;
            }

            string finished_line = "";
            int last_space_in_line = -1;
            int last_space_in_text = -1;
            int count = -1;

            string result = "";

            for (int k = 0; k < text.Length; k++)
            {
                finished_line += text[k];
                count++;



                if (finished_line[count] == ' ')
                {
                    last_space_in_line = count;
                }
                if (text[k] == ' ')
                {
                    last_space_in_text = k;
                }

                // An overflowing line is cut at its last space, and k jumps back to that space so
                // the loop resumes after it. For example, if "ab cd" overflows at "d", "ab\n" is
                // emitted and "cd" is rebuilt. With no space in the line, the whole line is
                // emitted, including the character that overflowed.
                if ((int)font.MeasureString(finished_line).X > max_width)
                {
                    //If it cannot find a space, just leave it intact
                    if (last_space_in_line != -1)
                    {
                        finished_line = finished_line.Remove(last_space_in_line, finished_line.Length - last_space_in_line);
                    }

                    finished_line += NEW_LINE;
                    result += finished_line;

                    if (last_space_in_line != -1)
                    {
                        k = last_space_in_text;
                    }

                    finished_line = "";

                    last_space_in_line = -1;
                    count = -1;

                }
            }

            result += finished_line;

            return result;
        }

        /// <summary>
        /// Scans back from pos+max to the nearest whitespace, then back past that whitespace run,
        /// and returns the length before it. It returns max when no whitespace is found. For "hello
        /// world" with pos 0 and max 7 it returns 5. pos+max must be a valid index into text.
        /// </summary>
        private static int BreakLine(string text, int pos, int max)
        {
            int i = max;
            while (i >= 0 && !char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }

            if (i < 0)
            {
                return max; // No whitespace found, break at maximum length
            }

            while (i >= 0 && char.IsWhiteSpace(text[pos + i]))
            {
                i--;
            }

            // Return length of text before whitespace
            return i + 1;
        }
    }
}
