/*
 * Wraps either an opaque GapiSurface or an RGBA surface, depending on the constructor, with a
 * group name and scale. SetColorKey makes the colour found at pixel (x, y) the surface's colour
 * key and needs Surface, so it works only on textures from the first constructor.
 */
namespace TDGapiDraw
{
	using System.Drawing;
	using GapiDrawNet;
	using TDMaths;

	public class Texture
	{
		public GapiSurface Surface;
		public GapiRgbaSurface AlphaSurface;
        public Vector2 TextureScale = new Vector2(1, 1);
        public string Group;
        public bool HasColorKey;
		
        public Texture(GapiSurface gapiSurface, string group)
        {
            Surface = gapiSurface;
            Group = group;
        }
		
		public Texture(GapiRgbaSurface gapiSurface, string group)
        {
            AlphaSurface = gapiSurface;
            Group = group;
        }

        public void SetColorKey(int x, int y)
        {
            Surface.ColorKey = Color.FromArgb(Surface.GetPixel(x, y));
            HasColorKey = true;
        }
	}
}
