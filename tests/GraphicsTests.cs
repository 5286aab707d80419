/*
 * Checks the graphics layer on a 240x320 back buffer at scale 1 by building objects in one Scene,
 * drawing with DrawFrame and reading pixels back as RGB ints. xUnit builds a new instance for each
 * test, so the constructor rebuilds the game and the colour-keyed "sheet" texture every time, and
 * Display terminates the game afterwards. Expected colours carry the arithmetic: 0x7F is 255 at
 * half opacity, and 0xFF8080 is half red over white. Positions are traced through camera offset,
 * origin, scale and texture coordinates, so a change to any of these shows as a moved pixel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GapiDrawNet;
using TDGapiDraw;
using TDMaths;
using Xunit;

namespace PrivoRio.Tests
{
    /// <summary>
    /// Graphics at a screen scale of 1: a 240x320 game on a 240x320 form.
    /// </summary>
    public class GraphicsTests : Display
    {
        /// <summary>
        /// Added to the game in the constructor, so DrawFrame draws everything created in its
        /// SceneManager.
        /// </summary>
        private readonly Scene scene_ = new Scene();

        public GraphicsTests()
        {
            Game.AddScreen(scene_);
            // "sheet.png": a magenta key column, then red to x 3 and blue from x 4.
            SavePng("sheet.png", 8, 4, (x, y) => x == 0 ? Color.Magenta : x < 4 ? Color.Red : Color.Blue);
            GraphicsSystem.LoadTextureColorKey("sheet", "sheet.png", null);
        }

        /// <summary>
        /// The constructor takes the SceneManager, and these rectangles draw without further calls,
        /// so construction alone puts them in the scene.
        /// </summary>
        private FilledRectangleObject Rect(int queue, float x, float y, int width, int height, Color colour)
        {
            FilledRectangleObject rect = new FilledRectangleObject(scene_.SceneManager, width, height);
            rect.Position = new Vector2(x, y);
            rect.BackgroundColor = colour;
            rect.Opacity = 1;
            rect.RenderQueue = queue;
            return rect;
        }

        [Fact]
        public void ColorKeyedSpriteIsDrawnThroughTheScreen()
        {
            // With the top-left at (10, 20), sheet column 0 is the key and leaves (10, 20) black;
            // screen x 17 is sheet x 7, blue; x 18 is past the 8-pixel sheet.
            GraphicsSystem.CreateGraphicsObject("sheet", new Vector2(10, 20), OriginEnum.TopLeft, 1);
            DrawFrame();
            Assert.Equal(0, Pixel(10, 20));
            Assert.Equal(Rgb(Color.Red), Pixel(11, 23));
            Assert.Equal(Rgb(Color.Blue), Pixel(17, 20));
            Assert.Equal(0, Pixel(18, 20));
        }

        [Fact]
        public void TextureVariantsAreTintedMirroredAndUnique()
        {
            SavePng("strip.png", 4, 1, (x, y) => new[] { Color.Red, Color.Lime, Color.Blue, Color.White }[x]);
            // Each expected pixel is its colour scaled channel by channel by the tint over 255:
            // lime's green 255 × 128 / 255 gives 0x80, and blue × 0 gives black.
            Texture tinted = GraphicsSystem.LoadTexture("tinted", "strip.png", Color.FromArgb(255, 128, 0), null);
            Assert.Equal(new[] { 0xFF0000, 0x008000, 0, 0xFF8000 }, new[] { 0, 1, 2, 3 }.Select(x => tinted.Surface.GetPixel(x, 0) & 0xFFFFFF));

            // Cells 2 wide and 1 high are each reversed, so red, lime, blue, white becomes lime,
            // red, white, blue; the expected key, blue, is what the result holds at (3, 0).
            Texture mirrored = GraphicsSystem.CreateMirrorLeftRightTexture("mirrored", GraphicsSystem.LoadTexture("strip", "strip.png", null), 2, 1, null, 3, 0);
            Assert.Equal(new[] { Color.Lime, Color.Red, Color.White, Color.Blue }.Select(Rgb), new[] { 0, 1, 2, 3 }.Select(x => mirrored.Surface.GetPixel(x, 0) & 0xFFFFFF));
            Assert.Equal(Rgb(Color.Blue), mirrored.Surface.ColorKey.ToArgb() & 0xFFFFFF);
            Assert.Same(mirrored, GraphicsSystem.GetTexture("mirrored"));
            // An id already loaded may not be loaded again.
            Assert.Throws<ArgumentException>(() => GraphicsSystem.LoadTextureColorKey("strip", "strip.png", null));
        }

        [Fact]
        public void UnloadingTexturesByIdAndByGroup()
        {
            foreach (string id in new[] { "a1", "a2", "b", "c" })
                GraphicsSystem.LoadTexture(id, "sheet.png", id == "b" ? "keep" : "level");
            Texture a2 = GraphicsSystem.GetTexture("a2");
            GraphicsSystem.UnloadTexturesFromGroup("level");
            // A Texture still referenced after its group is unloaded keeps existing, but with no
            // surface.
            Assert.Null(a2.Surface);
            foreach (string id in new[] { "a1", "a2", "c" })
                Assert.Throws<KeyNotFoundException>(() => GraphicsSystem.GetTexture(id));
            GraphicsSystem.UnloadTexture("b");
            Assert.Throws<KeyNotFoundException>(() => GraphicsSystem.GetTexture("b"));
        }

        [Fact]
        public void BitmapFontTextIsTintedTrackedAlignedAndBlended()
        {
            int font = LoadBlockFont(Color.Red, 1);
            // Each 3-wide cell starts with a key column, so A's glyph covers 11 and 12; the
            // advance is 3 + tracking 1 = 4, putting B's key at 14 and glyph at 15. Row 10 is the
            // font's key row.
            GraphicsSystem.DrawText(font, "AB", 10, 10, (DrawTextOptions)1);
            Assert.Equal(new[] { 0, 0xFF0000, 0xFF0000, 0, 0, 0xFF0000 }, new[] { 10, 11, 12, 13, 14, 15 }.Select(x => Pixel(x, 11)));
            Assert.Equal(0, Pixel(11, 10));

            // Option 2 ends the text at x 100: B's cell is 97 to 99, its key column at 97.
            GraphicsSystem.DrawText(GraphicsSystem.GetFont(font), "AB", 100, 30, (DrawTextOptions)2);
            Assert.Equal(new[] { 0, 0xFF0000, 0xFF0000 }, new[] { 97, 98, 99 }.Select(x => Pixel(x, 31)));

            // Red at half opacity over black gives 0x7F0000.
            GraphicsSystem.DrawText(font, "A", 50, 50, (DrawTextOptions)1, 0.5f);
            Assert.Equal(0x7F0000, Pixel(51, 51));

            // Only checks that some white pixel of the built-in font lands in a small area.
            GraphicsSystem.DrawDebugText("M", 0, 100);
            Assert.Contains(0xFFFFFF, new[] { 0, 1, 2, 3, 4, 5, 6, 7 }.SelectMany(x => new[] { 102, 104, 106, 108 }.Select(y => Pixel(x, y))));
        }

        [Fact]
        public void TextObjectsDrawThroughTheSceneAndTheUI()
        {
            Rect(0, 0, 0, 240, 320, Color.White);
            int font = LoadBlockFont(Color.Lime, 0);
            new TextGraphicsObject(scene_.SceneManager, "A", font) { Position = new Vector2(60, 60), Option = (DrawTextOptions)1 };
            scene_.UIManager = new UIManager();
            // The grey background and the glyph row at y 154 show where a left-aligned UIText with
            // a background draws.
            UIText left = new UIText(GraphicsSystem.GetFont(font), "A", 20, 10) { Position = new Vector2(150, 150), Alignment = (DrawTextOptions)1, DisplayBackground = true };
            // Centred in its 20-wide box, the cell's key column lands at 159, so the white
            // rectangle shows there and the glyph starts at 160.
            UIText centred = new UIText(GraphicsSystem.GetFont(font), "A", 20, 10) { Position = new Vector2(150, 200) };
            scene_.UIManager.AddElement(left);
            scene_.UIManager.AddElement(centred);

            DrawFrame();
            Assert.Equal(Rgb(Color.Lime), Pixel(61, 61));
            Assert.Equal(0x999999, Pixel(150, 150));
            Assert.Equal(Rgb(Color.Lime), Pixel(151, 154));
            Assert.Equal(Rgb(Color.Lime), Pixel(160, 204));
            Assert.Equal(0xFFFFFF, Pixel(159, 204));
        }

        [Fact]
        public void SpritesFollowCameraOriginTexcoordsOpacityAndFlip()
        {
            // Objects are drawn minus the camera position, so world (15, 25) appears at screen
            // (10, 20).
            GraphicsSystem.CameraPosition = new Vector3(5, 5, 0);
            Texture sheet = GraphicsSystem.GetTexture("sheet");
            Texture mirror = GraphicsSystem.CreateMirrorLeftRightTexture("mirror", sheet, 1, 1, null, 7, 0);
            FastBitmapObject flipped = new FastBitmapObject(scene_.SceneManager, sheet, mirror) { Position = new Vector2(15, 25), Origin = OriginEnum.TopLeft, IsFlipped = true };
            // Loaded without a colour key, so the magenta column draws too, halved to 0x7F007F.
            GraphicsObject faded = GraphicsSystem.CreateGraphicsObject(GraphicsSystem.LoadTexture("unkeyed", "sheet.png", null), new Vector2(15, 35), OriginEnum.TopLeft, 1);
            faded.Opacity = 0.5f;
            // Bottom-centre at screen (40, 40) with only the right half of the sheet (4x4 blue): x
            // 38 to 41, rows 36 to 39, leaving (40, 40) black.
            GraphicsObject half = GraphicsSystem.CreateGraphicsObject(sheet, new Vector2(45, 45), OriginEnum.BottomCenter, 1);
            half.Texcoord = new Vector4(0.5f, 0, 1, 1);
            // Centred at screen (60, 60), the 8x4 sheet spans x 56 to 63 and y 58 to 61; 56 is the
            // key, so 55 and 56 stay black.
            GraphicsObject centred = GraphicsSystem.CreateGraphicsObject(sheet, new Vector2(65, 65), OriginEnum.Center, 1);
            // Scale 2 makes the sheet 16x8, spanning screen x 100 to 115.
            GraphicsObject stretched = GraphicsSystem.CreateGraphicsObject("sheet", new Vector2(105, 105), OriginEnum.TopLeft, 1, new Vector2(2, 2));
            SavePng("glass.png", 2, 2, (x, y) => Color.FromArgb(128, 0, 255, 0));
            GraphicsObject glass = GraphicsSystem.CreateGraphicsObject(GraphicsSystem.LoadAlphaTexture("glass", "glass.png", null), new Vector2(155, 155), OriginEnum.TopLeft, 1);
            // The object type follows from the texture and scale: a plain texture gives
            // FastBitmapObject, a scale gives ExtendedBitmapObject, and an alpha texture gives
            // FastAlphaImageObject even when scaled.
            Assert.IsType<FastBitmapObject>(faded);
            Assert.IsType<ExtendedBitmapObject>(stretched);
            Assert.IsType<FastAlphaImageObject>(glass);
            Assert.IsType<FastAlphaImageObject>(GraphicsSystem.CreateGraphicsObject("glass", new Vector2(165, 165), OriginEnum.TopLeft, 1, new Vector2(2, 2)));

            DrawFrame();
            Assert.Equal(new[] { 0xFF, 0xFF, 0xFF0000, 0 }, new[] { 10, 13, 14, 17 }.Select(x => Pixel(x, 20)));
            Assert.Equal(new[] { 0x7F007F, 0x7F0000, 0x7F }, new[] { 10, 11, 17 }.Select(x => Pixel(x, 30)));
            Assert.Equal(new[] { 0, 0xFF, 0xFF, 0 }, new[] { 37, 38, 41, 42 }.Select(x => Pixel(x, 39)));
            Assert.Equal(0, Pixel(40, 40));
            Assert.Equal(new[] { 0, 0xFF0000, 0xFF }, new[] { 55, 57, 63 }.Select(x => Pixel(x, 58)));
            Assert.Equal(new[] { Rgb(Color.Magenta), 0xFF0000, 0xFF, 0xFF, 0 }, new[] { 100, 102, 108, 115, 116 }.Select(x => Pixel(x, 107)));
            // Lime at alpha 128 over black; only the green channel is compared.
            Assert.Equal(0x008000, Pixel(151, 151) & 0x00FF00);
            Assert.Equal(0x008000, Pixel(160, 160) & 0x00FF00);

            // Opacity is read at draw time, so the next frame shows full red.
            faded.Opacity = 1;
            DrawFrame();
            Assert.Equal(0xFF0000, Pixel(11, 30));
        }

        [Fact]
        public void RenderQueuesDrawInOrderAndSortByY()
        {
            // Queue 0 draws before queue 1, so the red rectangle covers the blue one.
            Rect(1, 0, 0, 10, 10, Color.Red);
            Rect(0, 0, 0, 10, 10, Color.Blue);
            scene_.SceneManager[2].SortWhenRendering = true;
            Color[] colours = { Color.Red, Color.Lime, Color.Blue };
            float[] ys = { 30, 10, 20 };
            for (int i = 0; i < 3; i++)
            {
                // All six rectangles cover row 35. Sorted queue 2 draws by rising y (lime 10, blue
                // 20, red 30), leaving red on top; unsorted queue 3 keeps insertion order, leaving
                // blue on top.
                Rect(2, 20, ys[i], 10, 40, colours[i]);
                Rect(3, 40, ys[i], 10, 40, colours[i]);
            }
            DrawFrame();
            Assert.Equal(0xFF0000, Pixel(0, 5));
            Assert.Equal(new[] { 0xFF0000, 0xFF }, new[] { 20, 40 }.Select(x => Pixel(x, 35)));

            // Sorts queue 3 once, so red now draws last there; objects added later go after it.
            scene_.SceneManager.SortRenderQueue(3);
            FilledRectangleObject late = Rect(3, 60, 0, 10, 40, Color.White);
            // The clone joins the scene and draws after the sorted items, covering red at (40, 35)
            // but not at (40, 45), where only the red rectangle reaches.
            GraphicsObject copy = (GraphicsObject)late.Clone();
            copy.Position = new Vector2(40, 0);
            DrawFrame();
            Assert.Equal(0xFFFFFF, Pixel(40, 35));
            Assert.Equal(0xFF0000, Pixel(40, 45));

            // Removing the clone restores red at (40, 35) and leaves the original at x 60.
            copy.RemoveFromScene();
            DrawFrame();
            Assert.Equal(0xFF0000, Pixel(40, 35));
            Assert.Equal(0xFFFFFF, Pixel(60, 35));
        }

        [Fact]
        public void CameraIsClampedToItsLimits()
        {
            GraphicsSystem.SetCameraLimits(new Vector2(0, 0), new Vector2(800, 600));
            // LimitCamera clamps both positions into 0 to 800 and 0 to 600: -5 becomes 0, 700
            // becomes 600, 900 becomes 800 and -1 becomes 0.
            GraphicsSystem.CameraPosition = new Vector3(-5, 700, 0);
            GraphicsSystem.CameraDesiredPosition = new Vector3(900, -1, 0);
            GraphicsSystem.LimitCamera();
            Assert.Equal(new Vector3(0, 600, 0), GraphicsSystem.CameraPosition);
            Assert.Equal(new Vector3(800, 0, 0), GraphicsSystem.CameraDesiredPosition);
        }

        [Fact]
        public void AnimationsStepFramesByTimeAndLoopOrStop()
        {
            // Splits a texture into 2x2 frames; set[3] is the bottom-right quarter, (0.5, 0.5) to
            // (1, 1).
            AnimationSet set = new AnimationSet(2, 2);
            GraphicsObject looping = GraphicsSystem.CreateGraphicsObject("sheet", new Vector2(0, 0), OriginEnum.TopLeft, 1);
            GraphicsObject once = GraphicsSystem.CreateGraphicsObject("sheet", new Vector2(20, 0), OriginEnum.TopLeft, 1);
            // 0.4 s over four frames gives 100 ms a frame: frame 3 after 300 ms, back to frame 0
            // after 400 ms.
            scene_.SceneManager.StartAnimation(looping, set.CreateDefaultAnimation(0.4f));
            // Frames 1 to 2 in 0.2 s; non-looping, it stops on frame 2 and reports completion.
            Animation walk = set.CreateAnimation("walk", 1, 2, 0.2f);
            walk.IsLooping = false;
            AnimationController controller = scene_.SceneManager.StartAnimation(once, walk);
            Assert.Equal(set[1], once.Texcoord);

            for (int step = 0; step < 3; step++)
                scene_.Update(TimeSpan.FromMilliseconds(100));
            Assert.Equal(set[3], looping.Texcoord);
            Assert.Equal(set[2], once.Texcoord);
            Assert.True(controller.IsCompleted);

            scene_.Update(TimeSpan.FromMilliseconds(100));
            Assert.Equal(set[0], looping.Texcoord);
            Assert.Equal(new Vector4(0.5f, 0.5f, 1, 1), set[3]);
            DrawFrame();
            // Each frame is a 4x2 quarter of the 8x4 sheet, so frame 0 shows its key column at x 0
            // and red at 1, while the sprite at y 0 covers rows 0 and 1 only.
            Assert.Equal(new[] { 0, 0xFF0000 }, new[] { 0, 1 }.Select(x => Pixel(x, 0)));
            Assert.Equal(new[] { 0xFF0000, 0 }, new[] { 1, 2 }.Select(y => Pixel(21, y)));
        }

        [Fact]
        public void EffectsFadeAndMoveCopiesOfTheirTemplate()
        {
            FilledRectangleObject template = Rect(1, 0, 0, 10, 10, Color.White);
            AnimatedEffectManager effects = new AnimatedEffectManager(scene_.SceneManager);
            AnimatedEffect effect = effects.CreateEffect("spark", template, 2);
            effect.Add(new AlphaEffect(null) { Speed = -1, TimeToLive = 0.5f });
            effect.Add(new MovementEffect(null) { Velocity = new Vector2(10, 0), TimeToLive = 0.5f }, 0.5f);

            AnimatedEffect played = effects.PlayEffect("spark", 50, 60);
            GraphicsObject spark = played.GraphicsObject;
            Assert.NotSame(template, spark);
            List<string> seen = new List<string>();
            for (int step = 0; step < 4; step++)
            {
                scene_.Update(TimeSpan.FromMilliseconds(250));
                seen.Add(spark.Opacity + " " + spark.Position.X);
            }
            // Opacity falls by 1 a second for 0.5 s, to 0.5; the move adds 10 px/s × 0.25 s = 2.5
            // per step for two steps, stopping at 55.
            Assert.Equal(new[] { "0.75 50", "0.5 52.5", "0.5 55", "0.5 55" }, seen);
            DrawFrame();
            // White at half opacity gives 0x7F7F7F, and the template itself no longer draws at (0,
            // 0).
            Assert.Equal(0x7F7F7F, Pixel(55, 60));
            Assert.Equal(0, Pixel(0, 0));

            // After the effect has ended, Update takes its copy out of the scene.
            effects.Update();
            DrawFrame();
            Assert.Equal(0, Pixel(55, 60));

            AnimatedEffect again = effects.PlayEffect("spark", 100, 100);
            // Clear ends a playing effect at once, dropping its graphics object.
            effects.Clear();
            Assert.Null(again.GraphicsObject);
            DrawFrame();
            Assert.Equal(0, Pixel(100, 100));
        }

        private class Menu : GDMenuScreenBase
        {
            public readonly List<string> Pressed = new List<string>();
            public UIElement Text, Picture;

            public Menu(string sound) : base(2, sound) { }

            public override void Init(PrivoRio.GameBase game)
            {
                base.Init(game);
                // Button IDs come from their content; the picture button's ID is its texture id
                // "sheet".
                Text = CreateButton(LoadBlockFont(Color.White, 0), "Go", 40, 20, new Vector2(120, 100));
                Picture = CreateButton("sheet", 20, 20, new Vector2(120, 200));
            }

            public override void HandleButtonDown(UIElement button)
            {
                // Records each button that fires, by ID.
                Pressed.Add(button.ID);
            }
        }

        private static System.Windows.Forms.MouseEventArgs At(int x, int y)
        {
            return new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, x, y, 0);
        }

        [Fact]
        public void MenuButtonsBobOnHoverAndFireOnPressAndRelease()
        {
            // A short silent WAV: 8 kHz, 8 bits, mono.
            byte[] wav = new byte[52];
            System.Text.Encoding.ASCII.GetBytes("RIFF\0\0\0\0WAVEfmt ").CopyTo(wav, 0);
            BitConverter.GetBytes(44).CopyTo(wav, 4);
            new byte[] { 16, 0, 0, 0, 1, 0, 1, 0, 0x40, 0x1F, 0, 0, 0x40, 0x1F, 0, 0, 1, 0, 8, 0 }.CopyTo(wav, 16);
            System.Text.Encoding.ASCII.GetBytes("data").CopyTo(wav, 36);
            BitConverter.GetBytes(8).CopyTo(wav, 40);
            // Written beside the textures under the name passed to the menu.
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(GraphicsSystem.Path, "click.wav"), wav);
            // Half opacity toward white turns a black pixel into 0x7F7F7F.
            Menu menu = new Menu("click.wav") { Opacity = 0.5f, FadeColor = Color.White };
            Game.AddScreen(menu);

            menu.OnMouseMove(At(120, 100));
            menu.Update(TimeSpan.FromMilliseconds(250));
            // After 250 ms of hovering, the text button has moved down by one pixel.
            Assert.Equal(1f, menu.Text.VisualOffset.Y, 3);
            DrawFrame();
            Assert.Equal(0x7F7F7F, Pixel(0, 0));
            Assert.Equal(0xFFFFFF, Pixel(118, 101));

            menu.OnMouseDown(At(120, 100));
            // Pressed on the text button but released over the picture, so only the later press
            // and release on the picture fires.
            menu.OnMouseUp(At(120, 200));
            menu.OnMouseDown(At(120, 200));
            menu.OnMouseUp(At(120, 200));
            // Pressing clears the hover offset.
            Assert.Equal(Vector2.Empty, menu.Text.VisualOffset);
            Assert.Equal(new[] { "sheet" }, menu.Pressed);
        }

        [Fact]
        public void PanelsFollowTheirElementAndLeaveTheSceneOnTerminate()
        {
            Rect(0, 0, 0, 240, 320, Color.White);
            SavePng("blue.png", 4, 4, (x, y) => Color.Blue);
            GraphicsSystem.LoadTexture("blue", "blue.png", null);
            scene_.UIManager = new UIManager();
            UIPanel panel = new UIPanel(40, 20, 1) { BackgroundColor = Color.Red, Opacity = 0.5f };
            panel.Position = new Vector2(10, 10);
            UIGraphicsElement picture = new UIGraphicsElement("sheet", 20, 20, 2) { BackgroundColor = Color.Red, Opacity = 0.5f };
            picture.Position = new Vector2(100, 100);
            scene_.UIManager.AddElement(panel);
            scene_.UIManager.AddElement(picture);

            DrawFrame();
            // The 40x20 panel at (10, 10) ends at x 49 and y 29; half red over white gives
            // 0xFF8080.
            Assert.Equal(new[] { 0xFF8080, 0xFFFFFF }, new[] { 49, 50 }.Select(x => Pixel(x, 29)));
            // The 8x4 sheet is centred in the 20x20 element: 100 + (20 - 8) / 2 = 106, so 106 is
            // its key column showing the tinted background, and the element ends at 119.
            Assert.Equal(new[] { 0xFF8080, 0xFF0000, 0xFF, 0xFF8080, 0xFFFFFF }, new[] { 106, 107, 113, 119, 120 }.Select(x => Pixel(x, 110)));

            panel.IsVisible = false;
            picture.VisualOffset = new Vector2(10, 0);
            picture.ID = "blue";
            DrawFrame();
            DrawFrame();
            Assert.Equal(0xFFFFFF, Pixel(20, 20));
            // The 4x4 blue texture, centred and offset by 10, now covers x 118 to 121.
            Assert.Equal(new[] { 0xFF8080, 0xFF, 0xFF, 0xFFFFFF }, new[] { 117, 118, 121, 122 }.Select(x => Pixel(x, 110)));

            panel.IsVisible = true;
            // The panel is visible again, yet removing all elements takes both panels out of the
            // scene.
            scene_.UIManager.RemoveAllElements();
            DrawFrame();
            Assert.Equal(0xFFFFFF, Pixel(20, 20));
            Assert.Equal(new[] { 0xFFFFFF, 0xFFFFFF }, new[] { 110, 120 }.Select(x => Pixel(x, 110)));
        }
    }
}
