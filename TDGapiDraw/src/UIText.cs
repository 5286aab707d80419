/*
 * Draws a text label as a UI element, optionally over a translucent black rectangle. The text is
 * centred vertically by subtracting half the font height, converted back to logical units.
 * Horizontally it is centred, or placed at the left edge for one alignment value; opacity is
 * passed through to DrawText.
 */
using PrivoRio;
using TDMaths;
using GapiDrawNet;
using System.Drawing;

namespace TDGapiDraw
{
    public class UIText : UIElement
    {
        public GapiBitmapFont Font;
        public bool DisplayBackground;
        public float Opacity = 1f;
        public DrawTextOptions Alignment = (DrawTextOptions)2;
        public float BackgroundOpacity = 0.4f;

        public UIText(GapiBitmapFont font, string text, float width, float height)
            : base(width, height)
        {
            Font = font;
            // The element's ID holds the displayed text.
            ID = text;
        }

        public override void Draw()
        {
            base.Draw();
            if (DisplayBackground)
            {
                var absPosition = AbsPosition;
                GraphicsSystem.FillRect(new GDRect((int) absPosition.X, (int) absPosition.Y,
                                                   (int) (absPosition.X + width_), (int) (absPosition.Y + height_)), Color.Black, BackgroundOpacity);
            }
            var pos = AbsCenter + VisualOffset;
            if (Alignment == (DrawTextOptions)1)
                pos.X = AbsPosition.X;
            // Font.Height is in screen pixels, so it is divided by HeightScale: a 20-pixel font at
            // HeightScale 2 moves the text up 5 logical units.
            pos.Y = (int) (pos.Y - (Font.Height/2/GraphicsSystem.HeightScale));
            GraphicsSystem.DrawText(Font, ID, (int)pos.X,
                (int)pos.Y,
                Alignment,
                Opacity);
        }
    }
}
