using System.Drawing;
using TDGapiDraw;
using TDMaths;
using Xunit;

namespace PrivoRio.Tests
{
    public class GraphicsTests : Display
    {
        [Fact]
        public void ColorKeyedSpriteIsDrawnThroughTheScreen()
        {
            SavePng("keyed.png", 4, 4, (x, y) => x == 0 ? Color.Magenta : Color.Red);
            Scene scene = new Scene();
            Game.AddScreen(scene);
            GraphicsSystem.LoadTextureColorKey("keyed", "keyed.png", null);
            GraphicsSystem.CreateGraphicsObject("keyed", new Vector2(10, 20), OriginEnum.TopLeft, 1);

            scene.Draw(System.TimeSpan.Zero);

            Assert.Equal(0xFF0000, Pixel(11, 20));
            Assert.Equal(0xFF0000, Pixel(13, 23));
            Assert.Equal(0, Pixel(10, 20));
            Assert.Equal(0, Pixel(14, 20));
        }
    }
}
