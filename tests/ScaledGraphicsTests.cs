/*
 * Renders through the scaled GapiDraw graphics system and reads window pixels back to check scale
 * factors, texture loading, camera offsets and the orientation error screen. Each class derives
 * from Display, passing the game's design size and then the window size, and relies on its Pixel,
 * SavePng and DrawFrame helpers. Expected pixels are written as 0xRRGGBB values.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GapiDrawNet;
using System.Windows.Forms;
using TDGapiDraw;
using TDMaths;
using Xunit;

namespace PrivoRio.Tests
{
    /// <summary>
    /// An 80x160 game on the game form's own 240x320 window.
    /// </summary>
    public class DisplayTests : Display
    {
        public DisplayTests() : base(80, 160, 240, 320) { }

        [Fact]
        public void DisplayOpensAtTheWindowSizeAndTerminates()
        {
            // 240 / 80 = 3 across and 320 / 160 = 2 down; the back buffer matches the window, not
            // the design size.
            Assert.Equal(3, GraphicsSystem.WidthScale);
            Assert.Equal(2, PrivoRio.GameBase.HeightScale);
            Assert.Equal(new[] { Form.ClientSize.Width, Form.ClientSize.Height }, new[] { GraphicsSystem.BackBuffer.Width, GraphicsSystem.BackBuffer.Height });
            Game.AddScreen(new Scene());
            GDGameBase.DisplayFPS = true;
            DrawFrame();
            GDGameBase.DisplayFPS = false;
            // The frame counter drawn with DisplayFPS on must leave at least one white pixel
            // somewhere in the 60 by 13 block starting at (60, 100).
            Assert.Contains(0xFFFFFF, Enumerable.Range(60, 60).SelectMany(x => Enumerable.Range(100, 13).Select(y => Pixel(x, y))));
            // The design's bottom-right pixel fills the window's bottom-right corner.
            GraphicsSystem.FillRect(new GDRect(79, 159, 80, 160), Color.Red, 1);
            // Design pixel (79, 159) maps to window x 237..239 and y 318..319, so (236, 317) stays
            // black.
            Assert.Equal(new[] { 0, 0xFF0000, 0xFF0000 }, new[] { Pixel(236, 317), Pixel(237, 318), Pixel(239, 319) });

            // After Terminate, GDGameBase.Graphics is null and the texture loaded just before can
            // no longer be found.
            SavePng("kept.png", 2, 2, (x, y) => Color.Red);
            GraphicsSystem.LoadTexture("kept", "kept.png", null);
            Game.Terminate();
            Assert.Null(GDGameBase.Graphics);
            Assert.Throws<KeyNotFoundException>(() => GraphicsSystem.GetTexture("kept"));
        }
    }

    /// <summary>
    /// A 240x320 game on a 480x640 form: every scale is 2.
    /// </summary>
    public class ScaledGraphicsTests : Display
    {
        public ScaledGraphicsTests() : base(240, 320, 480, 640) { }

        [Fact]
        public void TexturesComeFromTheNearestResolutionSetAndAreResized()
        {
            // Only an hd_ variant exists for tile.png; with a window scale of 2, the hd_ set
            // registered at scale 2 is chosen over xl_ at 3.
            SavePng("hd_tile.png", 8, 8, (x, y) => Color.Red);
            SavePng("tile.png", 4, 4, (x, y) => Color.Blue);
            SavePng("plain.png", 4, 2, (x, y) => Color.Lime);
            GDGameBase.Graphics.AddTextureResolutionSet("hd_", new Vector2(2, 2));
            GDGameBase.Graphics.AddTextureResolutionSet("xl_", new Vector2(3, 3));

            // tile loads hd_tile.png at 8x8 with TextureScale 2; plain has no variant, so its 4x2
            // image is doubled to 8x4 with TextureScale 1; the absolute-size loader keeps 4x2.
            Texture tile = GraphicsSystem.LoadTexture("tile", "tile.png", null);
            Texture plain = GraphicsSystem.LoadTexture("plain", "plain.png", null);
            Texture abs = GraphicsSystem.LoadAbsSizeTexture("abs", "plain.png", null);
            Texture alpha = GraphicsSystem.LoadAlphaTexture("alpha", "tile.png", null);
            Assert.Equal(new[] { 8, 8, 0xFF0000 }, new[] { tile.Surface.Width, tile.Surface.Height, tile.Surface.GetPixel(7, 7) & 0xFFFFFF });
            Assert.Equal(new Vector2(2, 2), tile.TextureScale);
            Assert.Equal(new[] { 8, 4 }, new[] { plain.Surface.Width, plain.Surface.Height });
            Assert.Equal(new Vector2(1, 1), plain.TextureScale);
            Assert.Equal(new[] { 4, 2 }, new[] { abs.Surface.Width, abs.Surface.Height });
            Assert.Equal(8, alpha.AlphaSurface.Width);
        }

        [Fact]
        public void PrimitivesAreScaledAndRelativeOnesShiftedByTheCamera()
        {
            GraphicsSystem.CameraPosition = new Vector3(5, 0, 0);
            // With the camera at x 5, the plain primitives map design x 10..20 to window 20..40,
            // while the relative ones are first shifted to 5..15 and then scaled to 10..30, as the
            // pixel checks show.
            GraphicsSystem.DrawLine(new Vector2(10, 10), new Vector2(20, 10), Color.Red, 2, false, 1);
            GraphicsSystem.DrawRelativeLine(new Vector2(10, 30), new Vector2(20, 30), Color.Red, 2, false, 1);
            GraphicsSystem.DrawLines(new List<Vector2> { new Vector2(10, 50), new Vector2(20, 50) }, Color.Lime, 2, false, 1);
            GraphicsSystem.DrawRelativeLines(new List<Vector2> { new Vector2(10, 70), new Vector2(20, 70) }, Color.Lime, 2, false, 1);
            // GDRect holds edges: design 50..60 becomes window 100..120 with the right edge
            // excluded, and blue at half opacity over black reads 0x7F.
            GraphicsSystem.FillRect(new GDRect(50, 50, 60, 60), Color.Blue, 0.5f);
            GraphicsSystem.DrawSwathe(new List<Vector2> { new Vector2(100, 200), new Vector2(150, 200) },
                new List<Vector2> { new Vector2(0, 5), new Vector2(0, 5) }, Color.Blue, Color.White, 1, false, 10, Vector2.Empty, new Vector2(1, 1));

            Assert.Equal(new[] { 0, 0xFF0000, 0xFF0000, 0 }, new[] { 18, 22, 38, 42 }.Select(x => Pixel(x, 20)));
            Assert.Equal(new[] { 0xFF0000, 0xFF0000, 0 }, new[] { 12, 28, 32 }.Select(x => Pixel(x, 60)));
            Assert.Equal(new[] { 0xFF00, 0xFF00, 0 }, new[] { 22, 38, 42 }.Select(x => Pixel(x, 100)));
            Assert.Equal(new[] { 0xFF00, 0xFF00, 0 }, new[] { 12, 28, 32 }.Select(x => Pixel(x, 140)));
            Assert.Equal(new[] { 0, 0x7F, 0x7F, 0 }, new[] { 99, 100, 119, 120 }.Select(x => Pixel(x, 110)));
            Assert.Equal(new[] { 0xFF, 0xFF, 0 }, new[] { 110, 140, 160 }.Select(x => Pixel(x, 200)));
        }
    }

    /// <summary>
    /// An 800x480 game, where OrientationFlippedScreen centres its image.
    /// </summary>
    public class OrientationFlippedScreenTests : Display
    {
        /// <summary>
        /// Scale is 1 here, so pixels are read at design coordinates.
        /// </summary>
        public OrientationFlippedScreenTests() : base(800, 480, 800, 480) { }

        [Fact]
        public void OrientationChangeShowsTheErrorScreenUntilATap()
        {
            Scene game = new Scene();
            Game.AddScreen(game);
            FilledRectangleObject background = new FilledRectangleObject(game.SceneManager, 800, 480) { BackgroundColor = Color.White, Opacity = 1 };
            SavePng("turn.png", 40, 40, (x, y) => x == 0 && y == 0 ? Color.Magenta : Color.Lime);
            OrientationFlippedScreen screen = OrientationFlippedScreen.Instance;
            screen.AddErrorScreen("turn.png");
            screen.AddTextMessage(new TextMessage(LoadBlockFont(Color.Red, 0), "A", 10, 10, (DrawTextOptions)1));

            // Changing orientation pushes OrientationFlippedScreen: the corner turns dark grey
            // instead of the white background, the 40x40 image is centred over (400, 240), and the
            // red text sits at (10, 10).
            Game.OnScreenOrientationChanged(ScreenOrientation.Angle0, ScreenOrientation.Angle90);
            DrawFrame();
            Assert.True(Game.ContainsScreen(screen));
            Assert.Equal(new[] { 0x1A1A1A, 0xFF00, 0xFF0000 }, new[] { Pixel(0, 0), Pixel(400, 240), Pixel(11, 11) });

            // A tap removes the screen, the white background shows again on the next frame, and
            // the error image's texture, keyed by its file name, is unloaded.
            screen.OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.False(Game.ContainsScreen(screen));
            DrawFrame();
            Assert.Equal(0xFFFFFF, Pixel(400, 240));
            Assert.Throws<KeyNotFoundException>(() => GraphicsSystem.GetTexture("turn.png"));
        }
    }
}
