/*
 * Base class for objects drawn from a cached Texture: its size comes from the ordinary surface or,
 * when that is null, from the alpha surface, and its texture scale comes from the Texture.
 */
using GapiDrawNet;
using TDMaths;

namespace TDGapiDraw
{
    public abstract class TextureObject : GraphicsObject
    {
        public Texture Texture;

        public override int Width { get { return Texture.Surface == null ? Texture.AlphaSurface.Width : Texture.Surface.Width; } }
        public override int Height { get { return Texture.Surface == null ? Texture.AlphaSurface.Height : Texture.Surface.Height; } }

        public override Vector2 TextureScale
        {
            get { return Texture.TextureScale; }
        }

        public TextureObject(SceneManager sceneManager, Texture texture)
            : base(sceneManager)
        {
            Texture = texture;
        }
    }
}
