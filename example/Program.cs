/*
 * The one short example: a menu with Start, which shows an animated sprite, and Exit.
 */
using System;
using System.Drawing;
using PrivoRio;
using TDGapiDraw;
using TDMaths;

namespace Example
{
    /// <summary>
    /// A menu screen with two buttons: pressing Start shows one animated sprite and pressing Exit
    /// closes the game.
    /// </summary>
    public class MenuScreen : GDMenuScreenBase
    {
        private int font_;
        private GraphicsObject sprite_;

        public MenuScreen() : base(2, null)
        {
        }

        public override void Init(GameBase game)
        {
            base.Init(game);
            font_ = GraphicsSystem.LoadAbsFont("font.png", Color.Yellow, 1);
            GraphicsSystem.LoadTextureColorKey("sprite", "sprite.png", null);

            FilledRectangleObject background = new FilledRectangleObject(SceneManager, 240, 320);
            background.BackgroundColor = Color.DarkBlue;
            background.Opacity = 1f;

            // HandleButtonDown tells these buttons apart by the IDs "Start" and "Exit".
            CreateButton(font_, "Start", 100, 30, new Vector2(120, 200));
            CreateButton(font_, "Exit", 100, 30, new Vector2(120, 250));
        }

        public override void HandleButtonDown(UIElement button)
        {
            // The null check keeps the first sprite on later Start presses instead of creating and
            // animating another.
            if (button.ID == "Start" && sprite_ == null)
            {
                sprite_ = GraphicsSystem.CreateGraphicsObject("sprite", new Vector2(120, 100), OriginEnum.Center, 1);
                SceneManager.StartAnimation(sprite_, new AnimationSet(4, 1).CreateDefaultAnimation(0.8f));
            }
            else if (button.ID == "Exit")
            {
                GameForm.Exit();
            }
        }
    }

    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            // The 240 by 320 size matches the background rectangle, and the x of 120 in the button
            // and sprite positions is half that width.
            GDGameBase game = new GDGameBase(240, 320);
            game.StartScreen = new MenuScreen();
            GameForm.StartGame("PrivoRio example", game, false, true);
        }
    }
}
