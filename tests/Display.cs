using System;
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
    /// A GDGameBase opened on a 240x320 GameForm, as GameForm.OnLoad does, and terminated at the
    /// end of each test.
    /// </summary>
    public class Display : IDisposable
    {
        protected readonly GDGameBase Game;
        protected readonly GameForm Form;

        public Display() : this(240, 320, null) { }

        public Display(int width, int height, ScreenBase startScreen)
        {
            GameBase.WidthScale = GameBase.HeightScale = 1;
            GraphicsSystem.WidthScale = GraphicsSystem.HeightScale = 1;
            GraphicsSystem.RequireScaling = false;
            GraphicsSystem.CameraPosition = TDMaths.Vector3.Empty;
            Game = new GDGameBase(240, 320) { StartScreen = startScreen };
            Form = new GameForm("test", Game, ScreenOrientation.Angle0, false);
            Form.Size = new Size(width, height);
            Game.Init(Form);
        }

        public void Dispose()
        {
            Game.Terminate();
            Form.Dispose();
        }

        public static int Pixel(int x, int y)
        {
            return GraphicsSystem.BackBuffer.GetPixel(x, y) & 0xFFFFFF;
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
    }

    public class Scene : GDScreenBase
    {
        public Scene() : base(4) { }
    }
}
