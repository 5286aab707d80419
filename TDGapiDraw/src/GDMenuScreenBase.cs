/*
 * Builds a menu screen from clickable buttons, either text or textures, each registered with the
 * UIManager and wired to the same four mouse handlers. The button last hovered or pressed becomes
 * animatedButton_, and Update nudges it every frame by a sine of elapsed time, vertically or
 * horizontally as animationType_ selects. Releasing the mouse over that same button calls
 * HandleButtonDown, which subclasses override to act on the choice. Init must run before hover
 * sounds can play.
 */
namespace TDGapiDraw
{
    using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Windows.Forms;
	using GapiDrawNet;
	using PrivoRio;
	using TDMaths;
	using Microsoft.WindowsCE.Forms;
    using System.Media;

    public class GDMenuScreenBase : GDScreenBase
    {
        public enum AnimationTypeEnum
        {
            None,
            UpDown,
            LeftRight,
        }
		protected AnimationTypeEnum animationType_ = AnimationTypeEnum.UpDown;
		/// <summary>
		/// Milliseconds into the current one-second animation cycle, kept in 0..999 by Update and
		/// reset to 0 when the pointer leaves a button.
		/// </summary>
		private float time_;
        protected List<UIElement> buttons_ = new List<UIElement>();
		protected UIElement animatedButton_;
		private string soundFile_;
		protected SoundPlayer uiSound_;

		public GDMenuScreenBase(int renderQueueCount, string soundFile) : base(renderQueueCount)
        {
            UIManager = new UIManager();
			soundFile_ = soundFile;
		}

		public override void Init(GameBase game)
		{
			base.Init(game);
			if (soundFile_ != null)
			{
				// The sound path is resolved against GameBase.Path and loaded up front; with no
				// sound file uiSound_ stays null and hovering is silent.
				uiSound_ = new SoundPlayer(Path.Combine(GameBase.Path, soundFile_));
				uiSound_.Load();
			}
		}

		public override void OnEnter()
		{
			base.OnEnter();

			// Starting each visit with the first button animated highlights an entry before any
			// mouse input, and clearing every offset drops the wobble left over from a previous
			// visit.
			if (buttons_.Count > 0)
			{
				animatedButton_ = buttons_[0];
			}
			else
			{
				animatedButton_ = null;
			}

			foreach (UIElement button in buttons_)
			{
				button.VisualOffset = Vector2.Empty;
			}
		}

        protected UIText CreateButton(int font, string text, int width, int height, Vector2 centerPos)
        {
            UIText button = new UIText(GraphicsSystem.GetFont(font), text, width, height);
            button.AbsCenter = centerPos;
			UIManager.AddElement(button);

			button.MouseEnter += ButtonEnter;
			button.MouseLeave += ButtonLeave;
			button.MouseDown += ButtonDown;
			button.MouseUp += ButtonUp;
			
			buttons_.Add(button);
			return button;
        }

		protected UIElement CreateButton(string textureID, int width, int height, Vector2 centerPos)
		{
			return CreateButton(textureID, width, height, centerPos, 0);
		}

		protected UIElement CreateButton(string textureID, int width, int height, Vector2 centerPos, int renderQueue)
        {
			UIGraphicsElement button = new UIGraphicsElement(textureID, width, height, renderQueue);
            button.IsBackgroundVisible = false;
            button.AbsCenter = centerPos;
			UIManager.AddElement(button);

            button.MouseEnter += ButtonEnter;
            button.MouseLeave += ButtonLeave;
            button.MouseDown += ButtonDown;
            button.MouseUp += ButtonUp;
            
            buttons_.Add(button);
            // The texture ID doubles as the button ID, so HandleButtonDown overrides can tell
            // texture buttons apart by it.
            button.ID = textureID;
            return button;
        }

		protected virtual void ButtonEnter(object sender, MouseEventArgs e)
        {
			animatedButton_ = (UIElement)sender;

			if (GameBase.PlaySound && uiSound_ != null)
			{
				// Stopping first makes a quick second hover restart the sound from its beginning.
				uiSound_.Stop();
				uiSound_.Play();
			}
        }

		protected virtual void ButtonLeave(object sender, MouseEventArgs e)
        {
			UIElement element = (UIElement)sender;
			element.VisualOffset = Vector2.Empty;
			time_ = 0;
        }

		protected virtual void ButtonDown(object sender, MouseEventArgs e)
        {
			animatedButton_ = (UIElement)sender;
        }

        protected virtual void ButtonUp(object sender, MouseEventArgs e)
        {
			// Reference comparison: a press that began on another button, or a release after the
			// pointer entered a different button, triggers nothing.
			if (animatedButton_ == sender)
			{
				HandleButtonDown((UIElement)sender);
			}
        }

		public virtual void HandleButtonDown(UIElement button)
        {

        }

		public override void Update(TimeSpan timeElapsed)
		{
			base.Update(timeElapsed);
			if (animatedButton_ != null)
			{
				// Only the milliseconds component of the TimeSpan is added, so a 1.5 s frame adds
				// 500.
				time_ += timeElapsed.Milliseconds;
				time_ %= 1000;

				switch (animationType_)
				{
					case AnimationTypeEnum.UpDown:
						// The constant is 2π/1000, so the sine completes one cycle per second: at
						// time_ = 250 it adds 1, at 750 it adds -1. The result is added to the
						// offset, not assigned, so the offset builds up until ButtonLeave or
						// OnEnter zeroes it.
						animatedButton_.VisualOffset.Y += (float)Math.Sin(time_ * 0.00628318531);
						break;

					case AnimationTypeEnum.LeftRight:
						animatedButton_.VisualOffset.X += (float)Math.Sin(time_ * 0.00628318531);
						break;
				}
			}
		}
    }
}
