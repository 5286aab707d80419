/*
 * Shows a texture as a UI panel. The panel keeps its own layout, while a texture object drawn
 * outside camera space follows the panel's centre, visibility and id. Setting ID swaps in the
 * cached texture with that id, and Terminate removes the texture object from the scene.
 */
using PrivoRio;
using TDMaths;

namespace TDGapiDraw
{
    public class UIGraphicsElement : UIPanel
    {
        TextureObject graphicsObject_;

        public override Vector2 Position
        {
            set
            {
                base.Position = value;
                graphicsObject_.Position = AbsCenter;
            }
        }

        public override bool IsVisible
        {
            set
            {
                base.IsVisible = value;
                graphicsObject_.Visible = value;
            }
        }

        public bool IsBackgroundVisible
        {
            set { background_.Visible = value; }
        }

        public override string ID
        {
            set
            {
                base.ID = value;
                graphicsObject_.Texture = GraphicsSystem.GetTexture(value);
            }
        }

        public UIGraphicsElement(string textureID, float width, float height, int renderQueue)
            : base(width, height, renderQueue)
        {
            // The cast throws InvalidCastException if the created object is not a TextureObject.
            graphicsObject_ = (TextureObject) GraphicsSystem.CreateGraphicsObject(textureID, Vector2.Empty, OriginEnum.Center, renderQueue);
            graphicsObject_.IsRelativeToCamera = false;
        }

        public override void Draw()
        {
 	         base.Draw();
            // The picture is re-centred on every draw, so any VisualOffset on the panel also moves
            // the picture.
            graphicsObject_.Position = AbsCenter + VisualOffset;
        }

        public override void Terminate()
        {
            base.Terminate();
            graphicsObject_.RemoveFromScene();
        }
    }
}
