/*
 * Stand-in for GapiDrawNet's display. OpenDisplay makes a back buffer of the given size and the
 * system fonts; Flip paints the back buffer onto the window.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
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
            using (GraphicsPath path = new GraphicsPath())
            {
                // Outlines drawn without smoothing give pixels of exactly the glyph colours.
                graphics.SmoothingMode = SmoothingMode.None;
                for (int i = 0; i < 95; i++)
                    path.AddString(((char)(32 + i)).ToString(), FontFamily.GenericMonospace, 0, 11f, new PointF(i * cellWidth, 0), StringFormat.GenericTypographic);
                if (bordered)
                    using (Pen pen = new Pen(Color.Black, 2))
                        graphics.DrawPath(pen, path);
                graphics.FillPath(Brushes.White, path);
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
