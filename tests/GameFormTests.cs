/*
 * Runs GameForm.StartGame inside this process with a Windows Forms timer acting as a scripted
 * user, then checks what reached a RecordingGame and its RecordingScreen. The timer's handler is a
 * step machine: each tick checks `step` and the time since `mark`, then pauses, resumes, sends
 * input, starts a second game, deactivates and reactivates, and finally calls GameForm.Exit.
 * StartGame blocks this thread until then, so every assertion runs after the run has ended. The
 * game and the screen share one log, so the order of entries is the order of calls. The second
 * test checks that refused starts never reach Init.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using PrivoRio;
using Xunit;

namespace PrivoRio.Tests
{
    /// <summary>
    /// Logs each lifecycle call the form makes. Its Log list is also handed to the screen, so
    /// screen and game entries interleave in one list.
    /// </summary>
    public class RecordingGame : GameBase
    {
        public readonly List<string> Log = new List<string>();
        public bool Licensed = true;

        /// <summary>
        /// Logs before answering, so a refused start leaves exactly one "check" entry.
        /// </summary>
        public override bool CheckLicense() { Log.Add("check"); return Licensed; }
        public override void Init(GameForm gameForm) { Log.Add("init"); base.Init(gameForm); }
        public override void Terminate() { Log.Add("terminate"); base.Terminate(); }
        public override void OnActivated() { Log.Add("activated"); }
        public override void OnDeactivate() { Log.Add("deactivate"); }
        public override void OnScreenOrientationChanged(ScreenOrientation preferred, ScreenOrientation current)
        {
            Log.Add("orientation " + preferred + " from " + current);
        }
    }

    public class GameFormTests
    {
        /// <summary>
        /// Calls a protected Form handler by reflection, choosing the overload by the argument's
        /// runtime type, so input reaches GameForm's overrides without real window messages. An
        /// unknown handler name makes GetMethod return null and Invoke then throws.
        /// </summary>
        private static void Send(Form form, string handler, EventArgs e)
        {
            typeof(Form).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null)
                .Invoke(form, new object[] { e });
        }

        private static MouseEventArgs Press(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        /// <summary>
        /// The one StartGame ... Exit run of this process: options, loop, pause and backlog,
        /// input, tilt sensor, orientation, activation, a second start and the exit.
        /// </summary>
        [Fact]
        public void GameRunsFromStartToExit()
        {
            string options = Path.Combine(GameBase.Path, "option.mgf");
            // The first three lines are read as PlaySound, PlayMusic and Difficulty, as the check
            // at 265 shows.
            File.WriteAllText(options, "False\nTrue\n3\nFalse\n");
            Environment.SetEnvironmentVariable("GSENSOR", "0.5,-0.25,1");
            SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
            // With scales of 2 and 4, a press at (100, 200) reaches the screen as (50, 50), and a
            // move to (110, 240) gives deltas of (110 - 100) / 2 = 5 and (240 - 200) / 4 = 10.
            GameBase.WidthScale = 2;
            GameBase.HeightScale = 4;
            RecordingGame game = new RecordingGame();
            RecordingScreen screen = new RecordingScreen("s", game.Log);
            game.StartScreen = screen;
            RecordingGame second = new RecordingGame { Licensed = false };
            int optionsAtInit = 0, backlog = 0, step = 0, start = 0, mark = Environment.TickCount;
            ScreenOrientation duringGame = ScreenOrientation.Angle0, afterDeactivate = ScreenOrientation.Angle0;

            // A Forms timer ticks on this thread only while messages are pumped, so its handler
            // runs between frames of the blocking StartGame call.
            Timer driver = new Timer { Interval = 50 };
            driver.Tick += (sender, e) =>
            {
                GameForm form = game.GameForm;
                int now = Environment.TickCount;
                if (step == 0 && screen.Updates.Count >= 10)
                {
                    // Packs three options into one number for a single assertion: sound off gives
                    // 1, music on gives 10 and difficulty 3 gives 300, so the file above yields
                    // 311.
                    optionsAtInit = (GameBase.PlaySound ? 0 : 1) + (GameBase.PlayMusic ? 10 : 0) + GameBase.Difficulty * 100;
                    duringGame = SystemSettings.ScreenOrientation;
                    // Estimates when simulation began, since every update is expected to cover a
                    // fixed 20 ms.
                    start = now - 20 * screen.Updates.Count;
                    form.Paused = true;
                    game.Log.Add("paused");
                    step = 1;
                    mark = now;
                }
                else if (step == 1 && now - mark > 1500)
                {
                    game.Log.Add("resumed");
                    form.Paused = false;
                    step = 2;
                    mark = now;
                }
                else if (step == 2 && now - mark > 1000)
                {
                    // Time not simulated since the pause began.
                    backlog = now - start - 20 * screen.Updates.Count;
                    Send(form, "OnMouseDown", Press(100, 200));
                    Send(form, "OnMouseMove", Press(110, 240));
                    Send(form, "OnMouseUp", Press(110, 240));
                    Send(form, "OnKeyDown", new KeyEventArgs(Keys.A));
                    Send(form, "OnKeyUp", new KeyEventArgs(Keys.A));
                    // A nested start while a game runs; the assertion on second.Log expects it to
                    // return before even calling CheckLicense.
                    GameForm.StartGame("GameRunsFromStartToExit", second, false, false);
                    step = 3;
                    mark = now;
                }
                else if (step == 3 && now - mark > 600)
                {
                    Send(form, "OnMouseDown", Press(100, 200));
                    // Two quick presses at one spot are expected to log "down", "down", then
                    // "double".
                    Send(form, "OnMouseDown", Press(100, 200));
                    Send(form, "OnDeactivate", EventArgs.Empty);
                    // Read between the two calls: deactivation is expected to put back Angle0,
                    // while the game ran at Angle270.
                    afterDeactivate = SystemSettings.ScreenOrientation;
                    Send(form, "OnActivated", EventArgs.Empty);
                    step = 4;
                }
                else if (step == 4 && game.Log.Exists(entry => entry.StartsWith("orientation")) || now - mark > 10000)
                {
                    // Set just before Exit so the saved options file shows that exit writes the
                    // current values back.
                    GameBase.Difficulty = 5;
                    driver.Stop();
                    GameForm.Exit();
                }
            };
            driver.Start();

            GameForm.StartGame("GameRunsFromStartToExit", game, false, true);

            Assert.Equal(new[] { "check", "init", "s enter" }, game.Log.GetRange(0, 3));
            Assert.Equal(311, optionsAtInit);
            Assert.Equal(ScreenOrientation.Angle270, duringGame);
            Assert.All(screen.Updates, time => Assert.Equal(TimeSpan.FromMilliseconds(20), time));
            Assert.True(screen.Draws > 0);
            int paused = game.Log.IndexOf("paused");
            Assert.Equal("resumed", game.Log[paused + 1]);
            // A 1500 ms pause is clamped to 1000 ms of backlog, worked off three steps a tick.
            Assert.InRange(backlog, 300, 700);

            // Drops update and draw entries, leaving input and lifecycle entries in their order.
            List<string> input = game.Log.FindAll(entry => !entry.EndsWith("update") && !entry.EndsWith("draw"));
            int first = input.IndexOf("s down");
            Assert.Equal(new[] { "s down", "s move", "s up", "s key A", "s keyup A", "s down", "s down", "s double" },
                input.GetRange(first, 8));
            Assert.Equal(50, screen.Mouse[0].X);
            Assert.Equal(50, screen.Mouse[0].Y);
            Assert.Equal(5, GameForm.MouseDeltaX);
            Assert.Equal(10, GameForm.MouseDeltaY);
            Assert.Empty(second.Log);

            Assert.Equal(0.5f, GameForm.GVector.X);
            Assert.Equal(-0.25f, GameForm.GVector.Y);
            Assert.Equal(1f, GameForm.GVector.Z);
            Assert.True(screen.SensorUpdates > 0);

            Assert.Contains("activated", game.Log);
            Assert.Contains("deactivate", game.Log);
            Assert.Equal(ScreenOrientation.Angle0, afterDeactivate);
            Assert.Contains("orientation Angle270 from Angle0", game.Log);

            // The game must be terminated exactly once, even though both Exit and the window
            // closing could end it.
            Assert.Single(game.Log.FindAll(entry => entry == "terminate"));
            Assert.Equal(ScreenOrientation.Angle0, SystemSettings.ScreenOrientation);
            Assert.Equal(new[] { "False", "True", "5", "False" }, File.ReadAllLines(options));
        }

        [Fact]
        public void RefusedStartsRunNothing()
        {
            RecordingGame unlicensed = new RecordingGame { Licensed = false };
            GameForm.StartGame("RefusedStartsRunNothing", unlicensed, false, false);
            Assert.Equal(new[] { "check" }, unlicensed.Log);

            // The guid goes to ARMLS, which refuses: a message box, then nothing.
            string message = null;
            // The licence message box is modal, so this timer ticks inside the box's own message
            // loop, reads its text through a private field and closes it.
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms)
                {
                    message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    closer.Stop();
                    box.Close();
                    break;
                }
            };
            closer.Start();
            RecordingGame guarded = new RecordingGame { Licensed = false };
            GameForm.StartGame("RefusedStartsRunNothing", guarded, false, false, "0000-guid");
            Assert.Equal("This version is not licensed.", message);
            // With a guid argument, the refused game is never asked for its licence or
            // initialised.
            Assert.Empty(guarded.Log);
        }
    }
}
