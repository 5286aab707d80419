/*
 * Gives each screen its own SceneManager with a fixed number of render queues. Init, OnEnter,
 * Update, Draw and Terminate each point the shared GraphicsSystem.SceneManager at it, so the
 * global GDGameBase.Graphics updates and draws the scene of whichever screen is being processed.
 * Draw can first fill the back buffer with FadeColor for fades.
 */
namespace TDGapiDraw
{
    using System;
    using System.Drawing;
    using GapiDrawNet;
    using PrivoRio;

    public abstract class GDScreenBase : ScreenBase
    {
        public SceneManager SceneManager;
        public Color FadeColor = Color.Black;
        public float Opacity;

        public GDScreenBase(int renderQueueCount)
        {
            SceneManager = new SceneManager(renderQueueCount);
        }

        public override void Init(GameBase game)
        {
            base.Init(game);
            GraphicsSystem.SceneManager = SceneManager;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            GraphicsSystem.SceneManager = SceneManager;
        }

        public override void Draw(TimeSpan timeElapsed)
        {
            if (Opacity > 0)
            {
                // Opacity 0..1 maps to alpha 0..255; 0.5 gives 127 after truncation.
                GraphicsSystem.BackBuffer.Fill(FadeColor.WithAlpha((int)(Opacity * 255)));
            }

            GraphicsSystem.SceneManager = SceneManager;
            GDGameBase.Graphics.Draw();

            base.Draw(timeElapsed);
        }

        public override void Update(TimeSpan timeElapsed)
        {
            base.Update(timeElapsed);
            GraphicsSystem.SceneManager = SceneManager;
            GDGameBase.Graphics.Update(timeElapsed);
        }

        public override void Terminate()
        {
            base.Terminate();
            GraphicsSystem.SceneManager = SceneManager;
        }
    }
}
