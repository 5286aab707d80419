/*
 * Keeps a stack of game screens for a form and routes each frame and each input event to them.
 * Init records the form size, reads four option lines from a file beside the assembly and pushes
 * StartScreen. Terminate exits and terminates the screens, then writes the options back in the
 * same order. AddScreen disables the current top before pushing, and RemoveScreen re-enables
 * whatever becomes the top. Update walks down from the top collecting enabled screens until it
 * meets a modal one, and the input handlers reuse that list, so input reaches only the screens
 * chosen by the most recent Update.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.IO;

namespace PrivoRio
{
	public class GameBase
	{
		public GameForm GameForm;
		/// <summary>
		/// Set from the form size in Init; they stay zero until then, so GetAbsWidth and
		/// GetAbsHeight return 0 before Init.
		/// </summary>
		public static int ScreenWidth, ScreenHeight;
        /// <summary>
        /// Folder of the executing assembly, taken from its CodeBase URI; the option file is stored
        /// here.
        /// </summary>
        public static string Path = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        public static float WidthScale = 1.0f;
        public static float HeightScale = 1.0f;
        public static bool PlaySound = true;
        public static bool PlayMusic = true;
        public static int Difficulty = 0;
        public static bool ShowTutorial = true;

        public ScreenBase StartScreen = null;

        public virtual bool CheckLicense()
        {
            return true;
        }

        /// <summary>
        /// Converts a fraction of the screen width to pixels, truncating toward zero; for example,
        /// 0.25 on a 480-wide screen gives 120.
        /// </summary>
        public static int GetAbsWidth(float relWidth)
		{
			return (int)(relWidth * ScreenWidth);
		}

		public static int GetAbsHeight(float relHeight)
		{
			return (int)(relHeight * ScreenHeight);
		}

        /// <summary>
        /// Every added screen that has not been terminated, on the stack or not, so Terminate can
        /// shut down screens that were removed without termination.
        /// </summary>
        private List<ScreenBase> managedScreen_ = new List<ScreenBase>();

        /// <summary>
        /// Rebuilt by Update with the top screen first; the input handlers read it, so they
        /// dispatch in the same order and stop at the same modal screen.
        /// </summary>
        private List<ScreenBase> screensToUpdate_ = new List<ScreenBase>();
		/// <summary>
		/// First is the bottom of the stack and Last is the top, which is the active screen.
		/// </summary>
		private LinkedList<ScreenBase> gameScreens_ = new LinkedList<ScreenBase>();

        public void AddScreen(ScreenBase screen)
        {
            // Stops a screen that was removed without termination and then pushed again from being
            // listed twice.
            if (!managedScreen_.Contains(screen))
            {
                managedScreen_.Add(screen);
            }

            //already initialised, no need to init it again
            if (!screen.IsInitialise)
			{
				screen.Init(this);
			}

            //disable previous user interface currently (context-sensitive)
			if (gameScreens_.Last != null)
			{
				// Only the current top is disabled, because screens below it were already disabled
				// when it was pushed over them.
				gameScreens_.Last.Value.IsEnable = false;
			}

			gameScreens_.AddLast(screen);
			// OnEnter runs after the screen is already the top of the stack and enabled.
			screen.OnEnter();
        }

        public bool ContainsScreen(ScreenBase screen)
        {
            return gameScreens_.Contains(screen);
        }

		public void RemoveScreen(ScreenBase screen, bool terminateScreen)
		{
			gameScreens_.Remove(screen);

			screen.OnExit();
			
			// restore to normal
			if (gameScreens_.Last != null)
			{
				gameScreens_.Last.Value.IsEnable = true;
			}

            // Without termination the screen keeps IsInitialise and stays in managedScreen_, so a
            // later AddScreen pushes it again without calling Init.
            if (terminateScreen)
            {
                screen.Terminate();
                managedScreen_.Remove(screen);
            }
        }

		/// <summary>
		/// Exits every stacked screen from top to bottom without terminating it, empties the stack,
		/// then pushes newScreen as the only screen.
		/// </summary>
		public void SetScreen(ScreenBase newScreen)
		{
			for (LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous)
			{
				node.Value.OnExit();
			}
            gameScreens_.Clear();
            AddScreen(newScreen);
		}

		// draw, from bottom screen to upper screen
        public virtual void Draw(TimeSpan timeElapsed)
		{
			// LinkedList enumerates from First, so the bottom screen is drawn first and upper
			// screens paint over it.
			foreach (ScreenBase screen in gameScreens_)
			{
				screen.Draw(timeElapsed);
			}
		}

		public virtual void Init(GameForm gameForm)
		{
			GameForm = gameForm;

			// The size is stored before StartScreen is added, so it already holds the form size
			// during that screen's Init and OnEnter.
			ScreenWidth = GameForm.Width;
			ScreenHeight = GameForm.Height;

            //Read in option
            if (File.Exists(optionFile_))
            {
                using (var reader = new StreamReader(optionFile_))
                {
                    string line = null;
                    if ((line = reader.ReadLine()) != null)
                    {
                        PlaySound = bool.Parse(line);
                    }
                    if ((line = reader.ReadLine()) != null)
                    {
                        PlayMusic = bool.Parse(line);
                    }
                    if ((line = reader.ReadLine()) != null)
                    {
                        Difficulty = int.Parse(line);
                    }
                    if ((line = reader.ReadLine()) != null)
                    {
                        ShowTutorial = bool.Parse(line);
                    }
                }
            }

            if (StartScreen != null)
            {
                this.AddScreen(StartScreen);
            }
		}

		public virtual void Terminate()
		{
			for (LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous)
			{
				node.Value.OnExit();
			}

            // Every managed screen is terminated here, back to front, including screens no longer
            // on the stack.
            for (int i = managedScreen_.Count - 1; i >= 0; --i)
            {
                ScreenBase screen = managedScreen_[i];
                screen.Terminate();                
            }

            screensToUpdate_.Clear();
            gameScreens_.Clear();

            //Write out option
            using (var writer = new StreamWriter(optionFile_))
            {
                writer.WriteLine(PlaySound.ToString());
                writer.WriteLine(PlayMusic.ToString());
                writer.WriteLine(Difficulty.ToString());
                writer.WriteLine(ShowTutorial.ToString());
            }
        }

        // update, from top screen to bottom screen
		public virtual void Update(TimeSpan timeElapsed)
		{
            // Example: for a stack A, B (modal), C with all enabled, the list becomes C, B and A
            // is skipped; a disabled screen is passed over without ending the walk.
            screensToUpdate_.Clear();
			for ( LinkedListNode<ScreenBase> node = gameScreens_.Last; node != null; node = node.Previous)
			{
				if (node.Value.IsEnable)
				{
                    screensToUpdate_.Add(node.Value);
					if (node.Value.IsModal)
						break;
				}
			}

            foreach( ScreenBase screen in screensToUpdate_ )
            {
                screen.Update(timeElapsed);
            }
        }

        /// <summary>
        /// Instance field initializer, evaluated at construction after the static Path has been
        /// set.
        /// </summary>
        private string optionFile_ = System.IO.Path.Combine(GameBase.Path, "option.mgf");
        
        #region Form event handler

        public virtual void OnActivated()
		{
		}

		public virtual void OnDeactivate()
		{
		}

		public virtual void OnMouseMove(MouseEventArgs e)
		{
            // IsEnable is checked again because AddScreen may disable a listed screen after Update
            // has built the list.
            for ( int i = 0; i < screensToUpdate_.Count; ++i )
            {
                ScreenBase screen = screensToUpdate_[i];
				if (screen.IsEnable)
				{
					screen.OnMouseMove(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnMouseUp(MouseEventArgs e)
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
				{
					screen.OnMouseUp(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnMouseDown(MouseEventArgs e)
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
				{
					screen.OnMouseDown(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnMouseDoubleClick(MouseEventArgs e)
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
				if (screen.IsEnable)
				{
					screen.OnMouseDoubleClick(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnKeyDown(KeyEventArgs e)
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
				if (screen.IsEnable)
				{
					screen.OnKeyDown(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnKeyUp(KeyEventArgs e)
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
				{
					screen.OnKeyUp(e);
					if (screen.IsModal)
						break;
				}
			}
		}

		public virtual void OnScreenOrientationChanged(ScreenOrientation preferred, ScreenOrientation current)
		{
		}

		public virtual void OnGSensorUpdate()
		{
            for (int i = 0; i < screensToUpdate_.Count; ++i)
            {
                ScreenBase screen = screensToUpdate_[i];
                if (screen.IsEnable)
                {
                    screen.OnGSensorUpdate();
                    if (screen.IsModal)
                        break;
                }
            }
		}
		#endregion
	}
}
