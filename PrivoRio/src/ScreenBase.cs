/*
 * Provides the base for one game screen. It draws the screen's UIManager and forwards mouse move,
 * up and down to it when one is set. Double click, keys, update and tilt updates do nothing until
 * overridden. OnEnter and OnExit only flip IsEnable, and Init records the game and sets
 * IsInitialise.
 */
using System;

namespace PrivoRio
{
  public abstract class ScreenBase
  {
    public bool IsInitialise = false;
		protected bool isEnabled_;
		public GameBase Game;
		public UIManager UIManager;
    public bool IsModal = true;

    public virtual bool IsEnable
    {
      get
      {
        return isEnabled_;
      }

      set
      {
        isEnabled_ = value;
      }
    }

    public virtual void Draw(TimeSpan timeElapsed)
    {
      DrawUI();
    }

    /// <summary>
    /// Null-safe, so a screen without a UIManager draws nothing here.
    /// </summary>
    protected void DrawUI()
    {
      if (UIManager != null)
      {
        UIManager.Draw();
      }
    }

    public virtual void Update(TimeSpan timeElapsed)
    {
    }

		public virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
      if(UIManager != null)
      {
        UIManager.OnMouseMove(e);
      }
		}

		public virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
      if(UIManager != null)
      {
        UIManager.OnMouseUp(e);
      }
		}

    public virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
      if(UIManager != null)
      {
        UIManager.OnMouseDown(e);
      }
    }

    public virtual void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
    {
    }

    public virtual void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
    }

    public virtual void OnKeyUp(System.Windows.Forms.KeyEventArgs e)
    {
    }

    public virtual void OnEnter()
    {
      IsEnable = true;
    }

    public virtual void OnExit()
    {
      IsEnable = false;
    }

    /// <summary>
    /// Overrides should call this base method so that Game is set and IsInitialise becomes true.
    /// </summary>
    public virtual void Init(GameBase game)
    {
      IsInitialise = true;
      Game = game;
    }

    public virtual void Terminate()
    {
    }
    
    public virtual void OnGSensorUpdate()
    {
    }
    

	}
}
