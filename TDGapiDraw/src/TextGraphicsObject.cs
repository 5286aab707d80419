/*
 * Text to draw. TextMessage holds a font, a string, a position and draw options for fixed
 * on-screen text. TextGraphicsObject is a scene graphics object that draws its string at its
 * camera-relative position with its opacity.
 */
using System;
using GapiDrawNet;

namespace TDGapiDraw
{
    public class TextMessage
    {
        public int Font;
        public string Text;
        public int X;
        public int Y;
        public DrawTextOptions Option = DrawTextOptions.RGB_16BPPRGB555 | DrawTextOptions.TOP;
        public TextMessage(int font, string text, int x, int y, DrawTextOptions option)
        {
            Font = font;
            Text = text;
            X = x;
            Y = y;
            Option = option;
        }
    }
    public class TextGraphicsObject : GraphicsObject
    {
        public int Font;
        public string Text;
        public DrawTextOptions Option = DrawTextOptions.RGB_16BPPRGB555 | DrawTextOptions.TOP;
        /// <summary>
        /// The measured width is divided by WidthScale to convert it to design units; e.g. 120 at a
        /// scale of 1.5 gives 80.
        /// </summary>
        public override int Width { get { return (int)(GraphicsSystem.GetFont(Font).GetTextWidth(Text)/GraphicsSystem.WidthScale); } }
        public TextGraphicsObject(SceneManager sceneManager, string text, int font)
            : base(sceneManager)
        {
            Text = text;
            Font = font;
        }
        public override void Draw(GraphicsSystem graphics)
        {
            TDMaths.Vector2 vector = GetRelativePositionToCamera();
            // The position is rounded to the nearest pixel rather than truncated.
            GraphicsSystem.DrawText(Font, Text, (int)Math.Round(vector.X), (int)Math.Round(vector.Y), Option,Opacity);
        }
    }
}
