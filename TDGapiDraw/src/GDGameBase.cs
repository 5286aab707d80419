/*
 * Game base that creates the graphics system for a form and scales drawing when the form's size
 * differs from the designed size. After each frame it draws an optional FPS counter and presents
 * the result. On termination it clears the back buffer to black and presents it before disposing
 * the graphics system. Orientation changes push the flipped-orientation screen once graphics
 * exist.
 */
using System;
using TDMaths;
using PrivoRio;
using GapiDrawNet;
using System.Windows;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace TDGapiDraw
{
    public class GDGameBase : GameBase
    {
        public static GraphicsSystem Graphics;
        public static bool DisplayFPS=false;
        private int absWidth_;
        private int absHeight_;
        public GDGameBase(int absWidth, int absHeight)
        {
            absWidth_ = absWidth;
            absHeight_ = absHeight;
        }

        public override void Init(GameForm gameForm)
        {
            Graphics = new GraphicsSystem(gameForm,null);
            // The scales are left unset when the sizes match; e.g. a 480x800 form for an 800x480
            // design gives a width scale of 0.6 and a height scale of about 1.67.
            if (gameForm.Width != absWidth_ || gameForm.Height != absHeight_)
            {
                WidthScale = (float)gameForm.Width / absWidth_;
                HeightScale = (float)gameForm.Height / absHeight_;
                GraphicsSystem.WidthScale = WidthScale;
                GraphicsSystem.HeightScale = HeightScale;
            }
            base.Init(gameForm);
        }
        public override void Draw(TimeSpan timeElapsed)
        {
            base.Draw(timeElapsed);
            if (DisplayFPS)
            {
                // Rate taken from a single frame; a 40 ms frame shows 25.
                string str = "FPS: " + Math.Round(1 / timeElapsed.TotalSeconds, 2);
                GraphicsSystem.DrawText(GraphicsSystem.SystemFontBorder, str, 20, 50, DrawTextOptions.RGB_565 | DrawTextOptions.TOP);
            }
            Graphics.Present();
        }
        public override void Terminate()
        {
            base.Terminate();
            // The black frame is presented before Dispose, so it is what remains on screen.
            GraphicsSystem.BackBuffer.Fill(Color.Black);
            Graphics.Present();
            Graphics.Dispose();
            Graphics = null;
        }
        public override void OnScreenOrientationChanged(ScreenOrientation preferred, ScreenOrientation current)
        {
            base.OnScreenOrientationChanged(preferred, current);
            // The ContainsScreen check keeps the singleton from being added twice.
            if (Graphics!=null && !ContainsScreen(OrientationFlippedScreen.Instance))     
            {
                this.AddScreen(OrientationFlippedScreen.Instance);
            }
        }
    }
}
