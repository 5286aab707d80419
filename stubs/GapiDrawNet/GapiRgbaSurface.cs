/*
 * Stand-in for GapiDrawNet's RGBA surface: an image that keeps its per-pixel alpha, which the
 * alpha blits blend with.
 */
namespace GapiDrawNet
{
    public class GapiRgbaSurface : GapiSurface
    {
        public GapiRgbaSurface(string fileName)
        {
            Load(fileName, true);
        }
    }
}
