/*
 * A UI element backed by a filled rectangle in the scene; colour, opacity, position and visibility
 * set on the panel are forwarded to that rectangle, and Terminate removes it from the scene. The
 * rectangle joins whichever SceneManager GraphicsSystem holds at construction, so build the panel
 * while its screen is active.
 */
namespace TDGapiDraw
{
	using System.Drawing;
	using GapiDrawNet;
	using PrivoRio;

	public class UIPanel : UIElement
	{
		public Color BackgroundColor
		{
			get { return background_.BackgroundColor; }
			set { background_.BackgroundColor = value; }
		}

		public float Opacity
		{
			get { return background_.Opacity; }
			set { background_.Opacity = value; }
		}

		public override TDMaths.Vector2 Position
		{
			set
			{
				base.Position = value;
				background_.Position = value;
			}
		}

		public override bool IsVisible
		{
			set
			{
				base.IsVisible = value;
				background_.Visible = value;
			}
		}

		protected FilledRectangleObject background_;

		public UIPanel(float width, float height, int renderqueue)
			: base(width, height)
        {
			background_ = new FilledRectangleObject(GraphicsSystem.SceneManager, (int)width, (int)height);
			background_.IsRelativeToCamera = false;
			background_.RenderQueue = renderqueue;
        }

		public override void Terminate()
		{
			base.Terminate();
			background_.RemoveFromScene();
		}
	}
}
