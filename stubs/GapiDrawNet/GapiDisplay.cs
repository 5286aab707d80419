/*
 * Stand-in for GapiDrawNet's display. OpenDisplay makes a back buffer of the given size and the
 * system fonts; Flip paints the back buffer onto the window.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace GapiDrawNet
{
    public class GapiDisplay
    {
        private IntPtr window_;

        public GapiSurface BackBuffer;
        public GapiBitmapFont SystemFont;
        public GapiBitmapFont SystemFontBorder;

        public void OpenDisplay(OpenDisplayOptions options, IntPtr window, int width, int height)
        {
            window_ = window;
            BackBuffer = new GapiSurface(width, height);
            SystemFont = CreateSystemFont(false);
            SystemFontBorder = CreateSystemFont(true);
        }

        /// <summary>
        /// Draws the characters 32 to 126 in cells from a monospace font, white on a magenta key,
        /// with a black edge around each glyph when bordered.
        /// </summary>
        private static GapiBitmapFont CreateSystemFont(bool bordered)
        {
            const int cellWidth = 8, cellHeight = 13;
            GapiBitmapFont font = new GapiBitmapFont();
            font.CreateSurface(cellWidth * 95, cellHeight, CreateSurfaceOptions.VIDEOMEMORY);
            font.Fill(Color.Magenta);
            using (Bitmap bitmap = font.CreateBitmap())
            using (Graphics graphics = Graphics.FromImage(bitmap))
            using (Font systemFont = new Font(FontFamily.GenericMonospace, 8f, GraphicsUnit.Pixel))
            {
                graphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
                for (int i = 0; i < 95; i++)
                {
                    string text = ((char)(32 + i)).ToString();
                    if (bordered)
                        for (int dx = -1; dx <= 1; dx++)
                            for (int dy = -1; dy <= 1; dy++)
                                graphics.DrawString(text, systemFont, Brushes.Black, i * cellWidth + dx, 1 + dy);
                    graphics.DrawString(text, systemFont, Brushes.White, i * cellWidth, 1);
                }
            }
            FontFX fx = new FontFX();
            font.CreateFont(null, Color.Magenta, CreateFontOptions.CHROMAKEY, ref fx);
            return font;
        }

        public void Flip()
        {
            using (Graphics graphics = Control.FromHandle(window_).CreateGraphics())
            using (Bitmap bitmap = BackBuffer.CreateBitmap())
            {
                graphics.DrawImageUnscaled(bitmap, 0, 0);
            }
        }

        public void CloseDisplay()
        {
            BackBuffer.Dispose();
            SystemFont.Dispose();
            SystemFontBorder.Dispose();
        }
    }
}
