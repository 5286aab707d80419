/*
 * Stand-in for GapiDrawNet's surface, the renderer's image in memory. Pixels are ARGB ints in an
 * array pinned for the surface's life, so the blits work on the array and System.Drawing draws
 * lines and polygons on a Bitmap over the same memory. A plain surface is opaque: every write
 * leaves alpha at 255. Every operation clips to the surface.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using TDMaths;

namespace GapiDrawNet
{
    public class GapiSurface : IDisposable
    {
        protected int[] pixels_;
        private GCHandle handle_;

        public int Width { get; private set; }
        public int Height { get; private set; }
        public Color ColorKey { get; set; }
        public GDRect Bounds { get { return new GDRect(0, 0, Width, Height); } }

        protected GapiSurface()
        {
        }

        public GapiSurface(string fileName)
        {
            Load(fileName, false);
        }

        public GapiSurface(int width, int height)
        {
            CreateSurface(width, height, CreateSurfaceOptions.VIDEOMEMORY);
        }

        public GapiSurface(int width, int height, CreateSurfaceOptions options)
        {
            CreateSurface(width, height, options);
        }

        public void CreateSurface(int width, int height, CreateSurfaceOptions options)
        {
            Allocate(width, height);
            for (int i = 0; i < pixels_.Length; i++)
                pixels_[i] = unchecked((int)0xFF000000);
        }

        protected void Load(string fileName, bool keepAlpha)
        {
            using (Bitmap image = new Bitmap(fileName))
            {
                Allocate(image.Width, image.Height);
                BitmapData data = image.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                for (int row = 0; row < Height; row++)
                    Marshal.Copy(data.Scan0 + row * data.Stride, pixels_, row * Width, Width);
                image.UnlockBits(data);
            }
            if (!keepAlpha)
                for (int i = 0; i < pixels_.Length; i++)
                    pixels_[i] |= unchecked((int)0xFF000000);
        }

        private void Allocate(int width, int height)
        {
            Width = width;
            Height = height;
            pixels_ = new int[width * height];
            handle_ = GCHandle.Alloc(pixels_, GCHandleType.Pinned);
        }

        /// <summary>
        /// A new Bitmap over the surface's memory; drawing on it draws on the surface. The format is
        /// premultiplied, which libgdiplus draws on in place, and for opaque pixels the same.
        /// </summary>
        internal Bitmap CreateBitmap()
        {
            return new Bitmap(Width, Height, Width * 4, PixelFormat.Format32bppPArgb, handle_.AddrOfPinnedObject());
        }

        public int GetPixel(int x, int y)
        {
            return pixels_[y * Width + x];
        }

        /// <summary>
        /// Every operation already clips to the surface, so there is nothing to set.
        /// </summary>
        public void SetClipper()
        {
        }

        public virtual void Dispose()
        {
            if (handle_.IsAllocated)
                handle_.Free();
        }

        public void BltFast(int x, int y, GapiSurface src)
        {
            BltFastFX fx = new BltFastFX();
            BltFast(x, y, src, src.Bounds, 0, ref fx);
        }

        public void BltFast(int x, int y, GapiSurface src, GDRect srcRect, BltFastOptions options, ref BltFastFX fx)
        {
            int opacity = (options & BltFastOptions.BlindOpOpacity) != 0 ? (int)fx.Opacity : 255;
            int tint = (options & (BltFastOptions)16) != 0 ? (int)fx.FXColor1Ref : -1;
            Draw(new Rectangle(x, y, srcRect.Width, srcRect.Height), src, (Rectangle)srcRect, false,
                (options & BltFastOptions.BlindLtOpKeySrc) != 0, opacity, tint);
        }

        /// <summary>
        /// Stretches the whole source over the whole surface.
        /// </summary>
        public void Blt(GapiSurface src)
        {
            Blt(new Rectangle(0, 0, Width, Height), src, new Rectangle(0, 0, src.Width, src.Height));
        }

        public void Blt(GDRect destRect, GapiSurface src, GDRect srcRect, BltOptions options, ref BltFX fx)
        {
            Draw((Rectangle)destRect, src, (Rectangle)srcRect, (options & BltOptions.MIRRORLEFTRIGHT) != 0, false, 255, -1);
        }

        public void Blt(Rectangle destRect, GapiSurface src, Rectangle srcRect)
        {
            Draw(destRect, src, srcRect, false, false, 255, -1);
        }

        public void DrawBltFastBatch(BltFastBatch[] batches)
        {
            foreach (BltFastBatch batch in batches)
            {
                BltFastFX fx = batch.FX;
                BltFast(batch.X, batch.Y, batch.Surface, batch.SrcRect, batch.Options, ref fx);
            }
        }

        public void DrawAlphaBltBatch(AlphaBltBatch[] batches)
        {
            foreach (AlphaBltBatch batch in batches)
            {
                int opacity = batch.Options == AlphaBltOptions.GLOBAL_ALPHA ? (int)batch.FX.Opacity : 255;
                Draw((Rectangle)batch.DestRect, batch.Surface, (Rectangle)batch.SrcRect, false, false, opacity, -1);
            }
        }

        /// <summary>
        /// Copies srcRect of src into destRect, stretched to fit by nearest pixel. Source pixels of
        /// the key colour are skipped when useKey is set; each pixel is blended at its own alpha
        /// times opacity / 255, and multiplied by the 0x00BBGGRR tint unless tint is -1.
        /// </summary>
        protected void Draw(Rectangle destRect, GapiSurface src, Rectangle srcRect, bool mirror, bool useKey, int opacity, int tint)
        {
            if (destRect.Width <= 0 || destRect.Height <= 0 || srcRect.Width <= 0 || srcRect.Height <= 0)
                return;
            int key = src.ColorKey.ToArgb() & 0xFFFFFF;
            for (int dy = Math.Max(0, destRect.Top); dy < Math.Min(Height, destRect.Bottom); dy++)
            {
                int sy = srcRect.Top + (dy - destRect.Top) * srcRect.Height / destRect.Height;
                if (sy < 0 || sy >= src.Height)
                    continue;
                for (int dx = Math.Max(0, destRect.Left); dx < Math.Min(Width, destRect.Right); dx++)
                {
                    int column = (dx - destRect.Left) * srcRect.Width / destRect.Width;
                    int sx = mirror ? srcRect.Right - 1 - column : srcRect.Left + column;
                    if (sx < 0 || sx >= src.Width)
                        continue;
                    int pixel = src.pixels_[sy * src.Width + sx];
                    if (useKey && (pixel & 0xFFFFFF) == key)
                        continue;
                    if (tint != -1)
                        pixel = (pixel & unchecked((int)0xFF000000))
                            | Multiply(pixel >> 16, tint) << 16 | Multiply(pixel >> 8, tint >> 8) << 8 | Multiply(pixel, tint >> 16);
                    Blend(dy * Width + dx, pixel, ((pixel >> 24) & 0xFF) * opacity / 255);
                }
            }
        }

        private static int Multiply(int channel, int factor)
        {
            return (channel & 0xFF) * (factor & 0xFF) / 255;
        }

        private void Blend(int index, int colour, int alpha)
        {
            int dst = pixels_[index];
            int result = unchecked((int)0xFF000000);
            for (int shift = 0; shift < 24; shift += 8)
            {
                int channel = (((colour >> shift) & 0xFF) * alpha + ((dst >> shift) & 0xFF) * (255 - alpha)) / 255;
                result |= channel << shift;
            }
            pixels_[index] = result;
        }

        /// <summary>
        /// Blends the colour over the whole surface at the colour's alpha.
        /// </summary>
        public void Fill(Color color)
        {
            FillRect(Bounds, color);
        }

        public void FillRect(GDRect rect, Color color)
        {
            for (int y = Math.Max(0, rect.Top); y < Math.Min(Height, rect.Bottom); y++)
                for (int x = Math.Max(0, rect.Left); x < Math.Min(Width, rect.Right); x++)
                    Blend(y * Width + x, color.ToArgb(), color.A);
        }

        /// <summary>
        /// Draws text with a bitmap font, its top at y. DrawTextOptions 2 centres the text on x;
        /// otherwise x is its left edge. BltFastOptions 4 blends it at fx.Opacity.
        /// </summary>
        public void DrawText(int x, int y, string text, GapiBitmapFont font, DrawTextOptions options)
        {
            BltFastFX fx = new BltFastFX();
            DrawText(x, y, text, font, options, 0, ref fx);
        }

        public void DrawText(int x, int y, string text, GapiBitmapFont font, DrawTextOptions options, BltFastOptions bltOptions, ref BltFastFX fx)
        {
            if ((options & (DrawTextOptions)2) != 0)
                x -= font.GetTextWidth(text) / 2;
            foreach (char c in text)
            {
                BltFast(x, y, font, font.GetCharRect(c), bltOptions | BltFastOptions.BlindLtOpKeySrc, ref fx);
                x += font.CharWidth + font.Tracking;
            }
        }

        public void DrawLine(int x1, int y1, int x2, int y2, Color colour, int width, bool antiAlias, float opacity)
        {
            using (Pen pen = CreatePen(colour, width, opacity))
                Draw(antiAlias, graphics => graphics.DrawLine(pen, x1, y1, x2, y2));
        }

        /// <summary>
        /// Draws the points as connected lines, each transformed to (point - offset) * scale.
        /// </summary>
        public void DrawLines(Vector2[] points, Color colour, int width, bool antiAlias, float opacity, Vector2 scale)
        {
            DrawLines(points, colour, width, antiAlias, opacity, scale, Vector2.Empty);
        }

        public void DrawLines(Vector2[] points, Color colour, int width, bool antiAlias, float opacity, Vector2 scale, Vector2 offset)
        {
            if (points.Length < 2)
                return;
            PointF[] transformed = Array.ConvertAll(points, point => Transform(point, offset, scale));
            using (Pen pen = CreatePen(colour, width, opacity))
                Draw(antiAlias, graphics => graphics.DrawLines(pen, transformed));
        }

        /// <summary>
        /// Fills the band between point + offset and point - offset along at most drawlengthlimit
        /// points with colour and edges it with bordercolour, transformed as DrawLines does.
        /// </summary>
        public void DrawSwathe(Vector2[] points, Vector2[] offsets, Color colour, Color bordercolour, int width, bool antiAlias, int drawlengthlimit, Vector2 offset, Vector2 scale)
        {
            int count = Math.Min(Math.Min(points.Length, offsets.Length), drawlengthlimit);
            if (count < 2)
                return;
            PointF[] band = new PointF[count * 2];
            for (int i = 0; i < count; i++)
            {
                band[i] = Transform(points[i] + offsets[i], offset, scale);
                band[count * 2 - 1 - i] = Transform(points[i] - offsets[i], offset, scale);
            }
            using (Brush brush = new SolidBrush(colour))
            using (Pen pen = CreatePen(bordercolour, width, 1f))
                Draw(antiAlias, graphics =>
                {
                    graphics.FillPolygon(brush, band);
                    graphics.DrawPolygon(pen, band);
                });
        }

        private static PointF Transform(Vector2 point, Vector2 offset, Vector2 scale)
        {
            return new PointF((point.X - offset.X) * scale.X, (point.Y - offset.Y) * scale.Y);
        }

        private static Pen CreatePen(Color colour, int width, float opacity)
        {
            return new Pen(Color.FromArgb((int)(opacity * 255), colour), width);
        }

        private void Draw(bool antiAlias, Action<Graphics> draw)
        {
            using (Bitmap bitmap = CreateBitmap())
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = antiAlias ? SmoothingMode.AntiAlias : SmoothingMode.None;
                draw(graphics);
            }
        }
    }
}
