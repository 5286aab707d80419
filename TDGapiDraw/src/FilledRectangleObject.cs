/*
 * Draws a solid rectangle of fixed size, anchored at its top-left and half opaque by default,
 * directly through GraphicsSystem.FillRect.
 */
using System.Drawing;
using GapiDrawNet;
using TDMaths;

namespace TDGapiDraw
{
    public class FilledRectangleObject : GraphicsObject
    {
        public override int Width { get { return width_; } set { width_ = value; } }
        public override int Height { get { return height_; } set { height_ = value; } }
        private int width_;
        private int height_;
        public Color BackgroundColor = Color.Black;

        public FilledRectangleObject(SceneManager sceneManager, int width, int height)
            : base(sceneManager)
        {
            Origin = OriginEnum.TopLeft;
            width_ = width;
            height_ = height;
            Opacity = 0.5f;
        }

        /// <summary>
        /// Replaces the base Draw entirely, so the position is not shifted by the camera, the
        /// origin or the texture coordinates; only FillRect's screen scaling applies.
        /// </summary>
        public override void Draw(GraphicsSystem graphics)
        {
            GraphicsSystem.FillRect(
                new GDRect((int)Position.X, (int)Position.Y, (int)(Position.X + width_), (int)(Position.Y + height_)),
                BackgroundColor, Opacity);
        }
    }
}
