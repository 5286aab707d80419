/*
 * Singleton overlay screen shown when the orientation changes. It draws queued text messages and,
 * if an error image file is set, a centered image that is loaded on entry and unloaded on exit. A
 * tap removes the screen from the game. AddErrorScreen only records the file name, so the image
 * appears on the next entry.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrivoRio;
using GapiDrawNet;

namespace TDGapiDraw
{
    public class OrientationFlippedScreen : GDScreenBase
    {
        public static readonly OrientationFlippedScreen Instance = new OrientationFlippedScreen();
        List<TextMessage> textMessages_ = new List<TextMessage>();
        public string ErrorFileName;
        /// <summary>
        /// The private constructor makes Instance the only screen of this type.
        /// </summary>
        private OrientationFlippedScreen() : base(1) { Opacity = 0.9f; }
        public override void OnEnter()
        {
            base.OnEnter();
            if (ErrorFileName != null)
            {
                // The file name serves as both the path and the texture id, and OnExit uses it
                // again to unload the texture.
                GraphicsSystem.LoadTextureColorKey(ErrorFileName, ErrorFileName, null);
                // The image is placed by its center at 400,240.
                go_ = GraphicsSystem.CreateGraphicsObject(ErrorFileName, new TDMaths.Vector2(400, 240), OriginEnum.Center, 0);
            }
        }
        public override void OnExit()
        {
            base.OnExit();
            if (ErrorFileName != null)
            {
                this.SceneManager.RemoveGraphicsObject(go_);
                go_ = null;
                GraphicsSystem.UnloadTexture(ErrorFileName);
            }
        }
        public void AddTextMessage(TextMessage message)
        {
            // This class has no way to remove messages, so each one shows on every later entry.
            textMessages_.Add(message);
        }
        public void AddErrorScreen(string fileName)
        {
            ErrorFileName = fileName;
        }
        GraphicsObject go_ = null;
        public override void Draw(TimeSpan timeElapsed)
        {
            base.Draw(timeElapsed);
            foreach (TextMessage tm in textMessages_)
            {
                GraphicsSystem.DrawText(tm.Font, tm.Text, tm.X, tm.Y, tm.Option);
            }
        }
        public override void Init(GameBase game)
        {
            base.Init(game);
        }
        public override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Any tap dismisses the screen.
            Game.RemoveScreen(this, false);
        }
    }
}
