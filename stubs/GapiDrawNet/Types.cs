/*
 * Stand-in for GapiDrawNet's rectangles, options, effect structures, batches and colour helpers:
 * only the members that the graphics layer uses.
 */
using System.Drawing;

namespace GapiDrawNet
{
    public struct GDRect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        public GDRect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Width { get { return Right - Left; } set { Right = Left + value; } }
        public int Height { get { return Bottom - Top; } set { Bottom = Top + value; } }

        /// <summary>
        /// Moves the rectangle to this top and keeps its height.
        /// </summary>
        public int Y { get { return Top; } set { Bottom += value - Top; Top = value; } }

        public static explicit operator Rectangle(GDRect rect)
        {
            return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }

    public enum OpenDisplayOptions { }

    public enum CreateSurfaceOptions { VIDEOMEMORY = 1 }

    public enum CreateFontOptions { CHROMAKEY = 1 }

    /// <summary>
    /// 1 skips source pixels of the source's colour key, 4 blends at BltFastFX.Opacity and 16
    /// multiplies the source by BltFastFX.FXColor1Ref.
    /// </summary>
    [System.Flags]
    public enum BltFastOptions { BlindLtOpKeySrc = 1, BlindOpOpacity = 4 }

    [System.Flags]
    public enum BltOptions { MIRRORLEFTRIGHT = 1 }

    public enum AlphaBltOptions { NONE = 0, GLOBAL_ALPHA = 1 }

    /// <summary>
    /// 1 puts x at the left edge of the text and 2 centres the text on x; y is always its top.
    /// The pixel formats change nothing here.
    /// </summary>
    [System.Flags]
    public enum DrawTextOptions { NONE = 0, TOP = 4, RGB_565 = 8, RGB_16BPPRGB555 = 16 }

    public struct BltFastFX
    {
        public uint Opacity;
        public uint FXOpacity;
        public uint FXColor1Ref;
    }

    public struct BltFX
    {
    }

    public struct AlphaBltFX
    {
        public uint Opacity;
    }

    public struct FontFX
    {
        public int Tracking;
    }

    public struct BltFastBatch
    {
        public int X;
        public int Y;
        public GapiSurface Surface;
        public GDRect SrcRect;
        public BltFastOptions Options;
        public BltFastFX FX;

        public BltFastBatch(int x, int y, GapiSurface surface, GDRect srcRect, BltFastOptions options, ref BltFastFX fx)
        {
            X = x;
            Y = y;
            Surface = surface;
            SrcRect = srcRect;
            Options = options;
            FX = fx;
        }
    }

    public struct AlphaBltBatch
    {
        public GDRect DestRect;
        public GapiRgbaSurface Surface;
        public GDRect SrcRect;
        public AlphaBltOptions Options;
        public AlphaBltFX FX;

        public AlphaBltBatch(GDRect destRect, GapiRgbaSurface surface, GDRect srcRect, AlphaBltOptions options, ref AlphaBltFX fx)
        {
            DestRect = destRect;
            Surface = surface;
            SrcRect = srcRect;
            Options = options;
            FX = fx;
        }
    }

    public static class ColorExtensions
    {
        /// <summary>
        /// The colour as a COLORREF, 0x00BBGGRR.
        /// </summary>
        public static uint ToColorRef(this Color color)
        {
            return (uint)(color.R | color.G << 8 | color.B << 16);
        }

        public static Color WithAlpha(this Color color, int alpha)
        {
            return Color.FromArgb(alpha, color);
        }
    }
}
