/*
 * Runs a GameBase inside a full-screen window. The constructor forces the preferred screen
 * orientation, and OnLoad creates the optional tilt sensor and starts a 1 ms timer. Each Update
 * tick runs GameBase.Update in fixed TimePerFrame steps and then invalidates, so OnPaint calls
 * GameBase.Draw. Pointer events are scaled from device to world coordinates by GameBase.WidthScale
 * and HeightScale and then forwarded; a second press within 400 ms is also reported as a double
 * click. Activation, deactivation and resizing set forceOrientation_ and forceActivate_ so the
 * next tick re-applies the game's orientation. StartGame takes a named mutex, runs the licence
 * checks, picks the orientation and runs the form, while the static Exit runs its shutdown only
 * once.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Threading;
using TDMaths;
using Microsoft.WindowsCE.Forms;
using Sensors;

namespace PrivoRio
{
  public class GameForm : Form
  {
    [DllImport("coredll.dll", EntryPoint="CreateProcess", SetLastError=true)]
    static extern int CreateProcess(String imageName, String cmdLine, IntPtr lpProcessAttributes,
                                     IntPtr lpThreadAttributes, int boolInheritHandles, int dwCreationFlags,
                                     IntPtr lpEnvironment, IntPtr lpszCurrentDir, byte[] si, GameForm.ProcessInfo pi);

    /// <summary>
    /// Own is true, so the calling thread becomes the initial owner when the mutex is newly
    /// created; the name passed in is the game name given to StartGame.
    /// </summary>
    [DllImport("coredll.dll", EntryPoint="CreateMutex", SetLastError=true)]
    private static extern IntPtr CreateMutex(IntPtr Attr, bool Own, string Name);

		[DllImport("coredll.dll", EntryPoint="ReleaseMutex", SetLastError=true)]
		public static extern bool ReleaseMutex(IntPtr hMutex);
   
    [DllImport("user32.dll", EntryPoint="FindWindow", SetLastError=true)]
    private static extern IntPtr FindWindowByCaption( IntPtr ZeroOnly,
                                                     string lpWindowName);
    
    [DllImport("coredll.dll", CharSet=CharSet.Auto)]
    static extern bool ShowWindow(IntPtr hwnd, int nCmdShow);

		[DllImport("GAPIDrawHelper.dll")]
		public static extern bool ARMLS(String id);

		private const int SW_HIDE = 0;
		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOW = 5;

    /// <summary>
    /// A Windows Forms timer, so Update runs on the UI thread; with a 1 ms interval it fires as
    /// often as the message loop allows, and Update measures the real elapsed time itself.
    /// </summary>
    private System.Windows.Forms.Timer timer_ = new System.Windows.Forms.Timer();
    /// <summary>
    /// Static so that the static Exit can reach the game; it holds the game of the most recently
    /// constructed form.
    /// </summary>
    public static GameBase GameBase;
		public bool Paused = false;
		/// <summary>
		/// Movement between consecutive OnMouseMove calls in world coordinates; OnMouseDown resets
		/// the base point, so the first move of a drag is measured from the press.
		/// </summary>
		public static int MouseDeltaX = 0;
		public static int MouseDeltaY = 0;
    public bool DisableGSensorWhenDeactivate = false;
		/// <summary>
		/// Refreshed by UpdateGSensor about every 100 ms of focused, unpaused time, and never while
		/// the sensor is disabled.
		/// </summary>
		public static Vector3 GVector;
		private static IGSensor gSensor_;
		private int gTimer_;
    /// <summary>
    /// Caps the catch-up steps per tick: with TimePerFrame 20 and 70 ms pending, three steps run
    /// and 10 ms carry over.
    /// </summary>
    public int MaxUpdateIteration = 3;
    public int TimePerFrame = 20;
    private int previousMouseX_;
    private int previousMouseY_;
    private int lastClickTime_;
    private int previousTime_;
    private int previousDrawTime_;
    /// <summary>
    /// Elapsed time not yet simulated, in milliseconds; Update consumes it in TimePerFrame steps
    /// and clamps it to 1000.
    /// </summary>
    private int logicTime_;
    /// <summary>
    /// Static guard that makes Exit's shutdown run once and stops OnPaint from calling Draw after
    /// termination.
    /// </summary>
    private static bool hasTerminated_;
    private bool forceOrientation_;
    private bool enableGSensor_;
    /// <summary>
    /// Set by the first deactivation that is not redirected; after that, OnDeactivate never
    /// re-shows the form to correct the orientation.
    /// </summary>
    private bool htcDiamondHack_;
    /// <summary>
    /// Orientation restored when the game loses activation or exits; captured before the
    /// constructor forces its own value, and re-captured on every activation after the first.
    /// </summary>
    private static ScreenOrientation previousScreenOrientation_;
    private static ScreenOrientation preferredScreenOrientation_;
    private bool hasActivated_;
    /// <summary>
    /// Marks a re-show started by OnDeactivate, so the next forced orientation change skips
    /// GameBase.OnScreenOrientationChanged.
    /// </summary>
    private bool forceActivate_;

    public GameForm(string name, GameBase gameBase, ScreenOrientation preferredOrientation, bool enableGSensor)
    {
      preferredScreenOrientation_ = preferredOrientation;
      previousScreenOrientation_ = SystemSettings.ScreenOrientation;
      // Setting the orientation can throw, so the loop retries every 10 ms until the system
      // reports the preferred value, at most 100 times: a device that keeps refusing it still
      // gets its form.
      int tries = 0;
      do
      {
        try
        {
          SystemSettings.ScreenOrientation = preferredScreenOrientation_;
        }
        catch(Exception)
        {
          Thread.Sleep(10);
        }
      }
      while(SystemSettings.ScreenOrientation != preferredScreenOrientation_ && ++tries < 100);
      InitializeComponent();
      Text = name;
      enableGSensor_ = enableGSensor;
      GameBase = gameBase;
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);

      if (enableGSensor_)
      {
				gSensor_ = GSensorFactory.CreateGSensor();
      }

      // GameBase.Init runs before the timer is enabled, so the first Update tick always sees an
      // initialised game.
      timer_.Interval = 1;
      timer_.Tick += Update;
      GameBase.Init(this);
      timer_.Enabled = true;
    }

    public static void Exit()
    {
      if (!hasTerminated_)
      {
        hasTerminated_ = true;
        if (GameBase != null)
        {
          GameBase.Terminate();
        }

        // A failure to restore the orientation is swallowed so that the sensor is still disposed
        // and the application still exits.
        try
        {
            SystemSettings.ScreenOrientation = previousScreenOrientation_;
        }
        catch (Exception)
        {
        }

				if (gSensor_ != null)
				{
					gSensor_.Dispose();
				}

        Application.Exit();
      }
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      base.OnClosing (e);

      Exit();
    }

    private static bool IsLandscape()
    {
      // Reads the current primary screen bounds, so the answer changes when the device is rotated.
      return Screen.PrimaryScreen.Bounds.Width > Screen.PrimaryScreen.Bounds.Height;
    }

    private static bool IsSquare()
    {
        return Screen.PrimaryScreen.Bounds.Width == Screen.PrimaryScreen.Bounds.Height;
    }

    private static bool IsRotatedRightAngle(ScreenOrientation orientation)
    {
        return orientation == ScreenOrientation.Angle270 || orientation == ScreenOrientation.Angle90;
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize (e);

      // Only acted on while focused; OnActivated calls UpdateScreenOrientation itself for the
      // other case.
      if (Focused)
      {
        UpdateScreenOrientation();
      }
    }

    private void UpdateScreenOrientation()
    {
      // Only a mismatch across the portrait/landscape axis schedules a correction: preferred
      // Angle270 against current Angle90 forces nothing, while preferred Angle0 against current
      // Angle90 sets forceOrientation_, which the next Update tick acts on.
      if (preferredScreenOrientation_ != SystemSettings.ScreenOrientation)
      {
        if (IsRotatedRightAngle(preferredScreenOrientation_) != IsRotatedRightAngle(SystemSettings.ScreenOrientation))
        {
          forceOrientation_ = true;
        }
      }

		}

		private void UpdateGSensor(object sender, EventArgs e)
		{
			// Converts the sensor reading to a float Vector3 in the static GVector before
			// notifying the game, so game code reads GVector instead of the sensor.
			Sensors.GVector tempGVector = gSensor_.GetGVector();
			GVector = new TDMaths.Vector3((float)tempGVector.X, (float)tempGVector.Y, (float)tempGVector.Z);
			GameBase.OnGSensorUpdate();
		}

		private void Update(object sender, EventArgs e)
		{
			// While paused, previousTime_ is not advanced, so the first tick after unpausing adds
			// the whole pause to logicTime_; the 1000 ms clamp below bounds that backlog.
			if(Focused && !Paused)
			{
				int currentTime = Environment.TickCount;
				int timeIncrement = currentTime - previousTime_;
				previousTime_ = currentTime;

				// A tick that corrects the orientation clears the screen to black and runs no
				// logic; if setting the orientation throws, forceOrientation_ stays true and the
				// next tick tries again.
				if (forceOrientation_)
				{
					try
					{
						Graphics graphics = CreateGraphics();
						graphics.Clear(Color.Black);
						graphics.Dispose();
						ScreenOrientation previousValue = SystemSettings.ScreenOrientation;
						SystemSettings.ScreenOrientation = preferredScreenOrientation_;
						forceOrientation_ = false;

						if (!forceActivate_)
						{
							GameBase.OnScreenOrientationChanged(preferredScreenOrientation_, previousValue);
						}

						forceActivate_ = false;
					}
					catch (Exception)
					{
					}
				}
				else
				{
					// gTimer_ gathers the elapsed time, and the sensor is read once it passes 100
					// ms; resetting it to 0 discards the excess.
					if (gSensor_ != null)
					{
						//read gsensor
						gTimer_ += timeIncrement;
						if (gTimer_ > 100)
						{
							UpdateGSensor(null, null);
							gTimer_ = 0;
						}
					}

					logicTime_ += timeIncrement;
					bool hasUpdate = false;

					// Fixed-step catch-up: with TimePerFrame 20 and logicTime_ 45, two updates of
					// 20 ms run and 5 ms carry over to the next tick.
					for(int iteration = 0; iteration < MaxUpdateIteration; iteration++)
					{
						if (logicTime_ < TimePerFrame)
						{
							break;
						}

						logicTime_ -= TimePerFrame;
						GameBase.Update(TimeSpan.FromMilliseconds(TimePerFrame));
						hasUpdate = true;
					}

					//skipped too many frames
					if (logicTime_ > 1000)
					{
						// Keeps at most one second of backlog, which is worked off at
						// MaxUpdateIteration steps per tick (50 steps at 20 ms).
						logicTime_ = 1000;
					}

					// A repaint is requested only when the logic advanced, so ticks with under
					// TimePerFrame pending draw nothing.
					if (hasUpdate)
					{
						Invalidate();
					}
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (!hasTerminated_)
			{
				// Draw time is tracked apart from logic time, so Draw receives the real interval
				// between paints rather than a fixed step.
				int currentTime = Environment.TickCount;
				int timeIncrement = currentTime - previousDrawTime_;
				previousDrawTime_ = currentTime;

				GameBase.Draw(TimeSpan.FromMilliseconds(timeIncrement));
			}
		}

		/// <summary>
		/// Left empty so that nothing is erased before OnPaint; the game's Draw is responsible for
		/// the whole client area.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnActivated(EventArgs e)
    {
      base.OnActivated (e);
      // Resetting both clocks keeps the time spent in the background from counting as elapsed
      // logic or draw time.
      previousTime_ = Environment.TickCount;
			previousDrawTime_ = previousTime_;

      // The first activation keeps the orientation captured in the constructor; later activations
      // record what the device used while the game was away, so it can be restored on the next
      // deactivation.
      if (hasActivated_)
      {
        previousScreenOrientation_ = SystemSettings.ScreenOrientation;
      }
      else
      {
        hasActivated_ = true;
      }

      UpdateScreenOrientation();

      GameBase.OnActivated();
    }

    protected override void OnDeactivate(EventArgs e)
    {
      // Until the flag is set, deactivating while in a non-preferred orientation re-shows the form
      // and returns early, so neither the base handler nor GameBase.OnDeactivate runs.
      if (!htcDiamondHack_)
      {
        if (SystemSettings.ScreenOrientation != preferredScreenOrientation_)
        {
          forceActivate_ = true;
          Visible = true;
          return;
        }
      }

      htcDiamondHack_ = true;

      try
      {
          // Hands back the orientation the device had before the game took over.
          SystemSettings.ScreenOrientation = previousScreenOrientation_;
      }
      catch (Exception)
      {
      }

      base.OnDeactivate(e);

      GameBase.OnDeactivate();
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove (e);

      // Transform Coordinates from device space to world space.
		  e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X / GameBase.WidthScale), (int)Math.Round(e.Y / GameBase.HeightScale), 0);

      // Deltas are taken after scaling, so they are in world units.
      MouseDeltaX = e.X - previousMouseX_;
      MouseDeltaY = e.Y - previousMouseY_;
      previousMouseX_ = e.X;
      previousMouseY_ = e.Y;

      GameBase.OnMouseMove(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp (e);

      // Transform Coordinates from device space to world space.
      e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X / GameBase.WidthScale), (int)Math.Round(e.Y / GameBase.HeightScale), 0);

      GameBase.OnMouseUp(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      base.OnMouseDown (e);

      // Transform Coordinates from device space to world space.
      e = new MouseEventArgs(e.Button, 0, (int)Math.Round(e.X / GameBase.WidthScale), (int)Math.Round(e.Y / GameBase.HeightScale), 0);

      // A press within 400 ms of the previous press counts as a double click: presses at 1000 and
      // 1300 ms give a difference of 300, and a third at 1600 also counts; OnMouseDown is always
      // sent before OnMouseDoubleClick.
      int currentTime = Environment.TickCount;
      int timeDiff = currentTime - lastClickTime_;
      lastClickTime_ = Environment.TickCount;
      bool doubleClicked = false;

      if (timeDiff < 400)
      {
        doubleClicked = true;
      }

      // Resets the base for MouseDeltaX and MouseDeltaY to the press point.
      previousMouseX_ = e.X;
      previousMouseY_ = e.Y;

      if (doubleClicked)
      {
        GameBase.OnMouseDown(e);
        GameBase.OnMouseDoubleClick(e);
      }
      else
      {
        GameBase.OnMouseDown(e);
      }
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown (e);
      GameBase.OnKeyDown(e);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
      base.OnKeyUp (e);
      GameBase.OnKeyUp(e);
    }

		/// <summary>
		/// Passes a null guid, so the external ARMLS check is skipped and only game.CheckLicense
		/// applies.
		/// </summary>
		public static void StartGame(string name, GameBase game, bool isLandscape, bool enableGSensor)
		{
			StartGame(name, game, isLandscape, enableGSensor, null);
		}

		//Show a message box and exits if the game is not licensed
		public static void StartGame(string name, GameBase game, bool isLandscape, bool enableGSensor, string guid)
    {
			IntPtr hMutex = IntPtr.Zero;
      try
      {
         hMutex = CreateMutex(IntPtr.Zero, true, name);
         long lastError = Marshal.GetLastWin32Error();
         // Any last error other than 183 lets startup proceed; with 183 the method shows nothing
         // and only releases the mutex.
         if (lastError != 183)
         {
					bool licensed = true;

					if (guid != null)
					{
						licensed = ARMLS(guid);
						if (!licensed)
						{
							MessageBox.Show("This version is not licensed.");
						}
					}

					if (licensed)
					{
						if (game.CheckLicense())
						{
							// Keeps the current orientation unless the screen shape disagrees with
							// isLandscape and the screen is not square; then it switches axis,
							// e.g. 240x320 at Angle0 with isLandscape true gives Angle270, and
							// Angle90 or Angle270 gives Angle0.
							ScreenOrientation preferredOrientation = SystemSettings.ScreenOrientation;
							if (isLandscape != IsLandscape() && !IsSquare())
							{
								if (IsRotatedRightAngle(SystemSettings.ScreenOrientation))
								{
									preferredOrientation = ScreenOrientation.Angle0;
								}
								else
								{
									preferredOrientation = ScreenOrientation.Angle270;
								}
							}

							GameForm form = new GameForm(name, game, preferredOrientation, enableGSensor);
							form.Name = name;
							// Blocks until the form closes, so the mutex is held for the whole
							// session and released in the finally block.
							Application.Run(form);
						}
					}
				}
      }
      catch (Exception exp)
      {
          // Any startup or run-time exception is shown to the user and then goes through the same
          // shutdown as a normal close.
          MessageBox.Show(exp.Message);
          Exit();
      }
      finally
      {
        ReleaseMutex(hMutex);
      }
    }

    #region Windows Form Designer generated code
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
      this.SuspendLayout();
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.AutoScroll = true;
      this.ClientSize = new System.Drawing.Size(240, 320);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "GameForm";
      this.Text = "GameForm";
      this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
      this.ResumeLayout(false);

    }
    #endregion

    private System.ComponentModel.IContainer components;

    public class ProcessInfo
    {
      public IntPtr hProcess;
      public IntPtr hThread;
      public IntPtr ProcessID;
      public IntPtr ThreadID;
    }
  }
}
