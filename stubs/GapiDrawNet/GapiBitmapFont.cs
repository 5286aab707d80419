/*
 * Stand-in for GapiDrawNet's bitmap font: one row of equal-width cells, one for each character of
 * the font's set (the printable ASCII characters 32 to 126 unless a set is given). Pixels of the
 * key colour are transparent; Tracking adds pixels between characters.
 */
using System.Drawing;

namespace GapiDrawNet
{
    public class GapiBitmapFont : GapiSurface
    {
        private string chars_;

        internal int Tracking;
        internal int CharWidth { get { return Width / chars_.Length; } }

        public void CreateFont(string chars, Color colorKey, CreateFontOptions options, ref FontFX fx)
        {
            chars_ = chars;
            if (chars_ == null)
            {
                chars_ = "";
                for (char c = ' '; c <= '~'; c++)
                    chars_ += c;
            }
            ColorKey = colorKey;
            Tracking = fx.Tracking;
        }

        /// <summary>
        /// The cell of a character; one outside the set gets the cell of the first character.
        /// </summary>
        internal GDRect GetCharRect(char c)
        {
            int index = System.Math.Max(0, chars_.IndexOf(c));
            return new GDRect(index * CharWidth, 0, (index + 1) * CharWidth, Height);
        }

        public int GetTextWidth(string text)
        {
            return text.Length == 0 ? 0 : text.Length * (CharWidth + Tracking) - Tracking;
        }
    }
}
