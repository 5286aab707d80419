using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using PrivoRio;
using TDGapiDraw;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivoRio.Tests
{
    /// <summary>
    /// A GDGameBase of the design size opened on a GameForm whose client area is the form size,
    /// as GameForm.OnLoad does, and terminated at the end of each test.
    /// </summary>
    public class Display : IDisposable
    {
        protected readonly GDGameBase Game;
        protected readonly GameForm Form;

        public Display() : this(240, 320, 240, 320) { }

        public Display(int designWidth, int designHeight, int formWidth, int formHeight)
        {
            GameBase.WidthScale = GameBase.HeightScale = 1;
            GraphicsSystem.WidthScale = GraphicsSystem.HeightScale = 1;
            GraphicsSystem.RequireScaling = false;
            GraphicsSystem.DefaultTextureScale = new TDMaths.Vector2(1, 1);
            GraphicsSystem.CameraPosition = TDMaths.Vector3.Empty;
            Game = new GDGameBase(designWidth, designHeight);
            Form = new GameForm("test", Game, ScreenOrientation.Angle0, false);
            Form.ClientSize = new Size(formWidth, formHeight);
            Game.Init(Form);
        }

        public void Dispose()
        {
            if (GDGameBase.Graphics != null)
                Game.Terminate();
            Form.Dispose();
        }

        /// <summary>
        /// The RGB of a back buffer pixel.
        /// </summary>
        public static int Pixel(int x, int y)
        {
            return GraphicsSystem.BackBuffer.GetPixel(x, y) & 0xFFFFFF;
        }

        public static int Rgb(Color colour)
        {
            return colour.ToArgb() & 0xFFFFFF;
        }

        /// <summary>
        /// Writes a PNG beside the assemblies, coloured pixel by pixel.
        /// </summary>
        public static void SavePng(string fileName, int width, int height, Func<int, int, Color> colour)
        {
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bitmap.SetPixel(x, y, colour(x, y));
                bitmap.Save(Path.Combine(GraphicsSystem.Path, fileName), ImageFormat.Png);
            }
        }

        /// <summary>
        /// A font of the 95 printable characters in cells 3 wide and 4 high: magenta key, and a
        /// white 2x3 block as every glyph.
        /// </summary>
        public static int LoadBlockFont(Color tint, int tracking)
        {
            SavePng("block.png", 95 * 3, 4, (x, y) => x % 3 == 0 || y == 0 ? Color.Magenta : Color.White);
            return GraphicsSystem.LoadAbsFont("block.png", tint, tracking);
        }

        /// <summary>
        /// Draws the current screens to the back buffer as a game frame does, without presenting.
        /// </summary>
        public void DrawFrame()
        {
            GraphicsSystem.BackBuffer.Fill(Color.Black);
            ((GameBase)Game).Draw(TimeSpan.FromMilliseconds(20));
        }
    }

    public class Scene : GDScreenBase
    {
        public Scene() : base(4) { }
    }

    /// <summary>
    /// A screen that records what reaches it.
    /// </summary>
    public class RecordingScreen : ScreenBase
    {
        public readonly string Name;
        public readonly List<string> Log;
        public readonly List<TimeSpan> Updates = new List<TimeSpan>();
        public readonly List<MouseEventArgs> Mouse = new List<MouseEventArgs>();
        public int Draws, Inits, SensorUpdates;

        public RecordingScreen(string name, List<string> log)
        {
            Name = name;
            Log = log;
        }

        public override void Init(GameBase game) { Inits++; base.Init(game); }
        public override void Update(TimeSpan timeElapsed) { Updates.Add(timeElapsed); Log.Add(Name + " update"); }
        public override void Draw(TimeSpan timeElapsed) { Draws++; Log.Add(Name + " draw"); }
        public override void OnEnter() { base.OnEnter(); Log.Add(Name + " enter"); }
        public override void OnExit() { base.OnExit(); Log.Add(Name + " exit"); }
        public override void Terminate() { Log.Add(Name + " terminate"); }
        public override void OnMouseDown(MouseEventArgs e) { Mouse.Add(e); Log.Add(Name + " down"); }
        public override void OnMouseMove(MouseEventArgs e) { Mouse.Add(e); Log.Add(Name + " move"); }
        public override void OnMouseUp(MouseEventArgs e) { Log.Add(Name + " up"); }
        public override void OnMouseDoubleClick(MouseEventArgs e) { Log.Add(Name + " double"); }
        public override void OnKeyDown(KeyEventArgs e) { Log.Add(Name + " key " + e.KeyCode); }
        public override void OnKeyUp(KeyEventArgs e) { Log.Add(Name + " keyup " + e.KeyCode); }
        public override void OnGSensorUpdate() { SensorUpdates++; }
    }
}
