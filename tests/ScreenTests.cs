/*
 * Drives the screen stack in GameBase, hit testing in UIManager and mouse capture in
 * GameObjectManagerBase, then compares the order of recorded calls with an expected log.
 * RecordingScreen and Thing append "name event" strings to the shared log_; xUnit builds a fresh
 * instance for each Fact, so every test starts with an empty log and a new GameBase. Screens get
 * updates and input from the top down and draw from the bottom up.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrivoRio;
using TDMaths;
using Xunit;

namespace PrivoRio.Tests
{
    public class ScreenTests
    {
        private readonly List<string> log_ = new List<string>();
        private readonly GameBase game_ = new GameBase();

        /// <summary>
        /// A single left-button press at (x, y).
        /// </summary>
        private static MouseEventArgs At(int x, int y)
        {
            return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
        }

        [Fact]
        public void ScreenStackAddsRemovesAndSets()
        {
            RecordingScreen a = new RecordingScreen("a", log_), b = new RecordingScreen("b", log_);
            game_.AddScreen(a);
            game_.AddScreen(b);
            // Adding b on top disables a without logging an exit for it.
            Assert.False(a.IsEnable);
            Assert.True(game_.ContainsScreen(b));

            // Removing with false exits b without terminating it and re-enables a, and the later
            // re-add does not run Init again.
            game_.RemoveScreen(b, false);
            Assert.True(a.IsEnable);
            Assert.False(game_.ContainsScreen(b));
            game_.AddScreen(b);
            Assert.Equal(1, b.Inits);
            game_.RemoveScreen(b, true);

            RecordingScreen c = new RecordingScreen("c", log_);
            // SetScreen exits and drops a before entering c, and a gets no terminate.
            game_.SetScreen(c);
            Assert.Equal(new[] { "a enter", "b enter", "b exit", "b enter", "b exit", "b terminate", "a exit", "c enter" }, log_);
            Assert.False(game_.ContainsScreen(a));
        }

        [Fact]
        public void UpdateAndEventsStopAfterTheFirstModalScreenAndDrawRunsBottomUp()
        {
            RecordingScreen a = new RecordingScreen("a", log_), b = new RecordingScreen("b", log_);
            RecordingScreen c = new RecordingScreen("c", log_) { IsModal = false };
            game_.AddScreen(a);
            game_.AddScreen(b);
            game_.AddScreen(c);
            // Adding a screen disabled the ones below it, so a and b are re-enabled here to test
            // modality; c alone is non-modal.
            a.IsEnable = b.IsEnable = true;
            log_.Clear();

            game_.Update(TimeSpan.FromMilliseconds(20));
            game_.OnMouseDown(At(1, 1));
            game_.OnKeyDown(new KeyEventArgs(Keys.Space));
            game_.Draw(TimeSpan.Zero);
            // Updates and input reach non-modal c and then modal b and stop before a, while
            // drawing covers all three from the bottom.
            Assert.Equal(new[] { "c update", "b update", "c down", "b down", "c key Space", "b key Space", "a draw", "b draw", "c draw" }, log_);

            // A screen disabled since the update gets no events.
            c.IsEnable = false;
            log_.Clear();
            game_.OnMouseUp(At(1, 1));
            Assert.Equal(new[] { "b up" }, log_);
        }

        private class Box : UIElement
        {
            public int Draws;
            /// <summary>
            /// Position is relative to the parent, so child's absolute position is (10 + 5, 20 +
            /// 5).
            /// </summary>
            public Box(float x, float y, float size) : base(size, size) { Position = new Vector2(x, y); }
            public override void Draw() { Draws++; base.Draw(); }
        }

        private class UIScreen : ScreenBase
        {
            /// <summary>
            /// Gives ScreenBase a UIManager to forward input and drawing to.
            /// </summary>
            public UIScreen(UIManager manager) { UIManager = manager; }
        }

        [Fact]
        public void UIRoutesToTheDeepestLastAddedEnabledElement()
        {
            UIManager manager = new UIManager();
            // panel covers 10..60 by 20..70, its child 15..25 by 25..35, over covers 0..20 square,
            // and hidden sits at 0..5, invisible and disabled.
            Box panel = new Box(10, 20, 50), child = new Box(5, 5, 10), over = new Box(0, 0, 20), hidden = new Box(0, 0, 5);
            panel.AddChild(child);
            manager.AddElement(panel);
            manager.AddElement(over);
            manager.AddElement(hidden);
            hidden.IsVisible = false;
            MouseEventHandler record = (sender, e) => log_.Add(((Box)sender == child ? "child " : (Box)sender == panel ? "panel " : "over ") + e.X);
            foreach (Box box in new[] { panel, child, over })
            {
                box.MouseDown += record;
                box.MouseEnter += (sender, e) => log_.Add("enter");
                box.MouseLeave += (sender, e) => log_.Add("leave");
            }
            hidden.MouseDown += record;
            hidden.IsEnable = false;
            UIScreen screen = new UIScreen(manager);

            Assert.Equal(new Vector2(15, 25), child.AbsPosition);
            screen.OnMouseDown(At(25, 35));   // child's inclusive bottom-right corner
            screen.OnMouseDown(At(15, 15));   // over, added after panel
            screen.OnMouseDown(At(40, 40));   // panel outside its child
            screen.OnMouseMove(At(100, 100));
            screen.Draw(TimeSpan.Zero);
            // Each press fires MouseDown on the hit element first, then MouseLeave on the element
            // entered before and MouseEnter on the new one; moving to empty space only leaves.
            Assert.Equal(new[] { "child 25", "enter", "over 15", "leave", "enter", "panel 40", "leave", "enter", "leave" }, log_);
            // The invisible element is never drawn.
            Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { panel.Draws, child.Draws, over.Draws, hidden.Draws });
        }

        [Fact]
        public void UIDoubleClickNeedsTheSameElementWithin500Ms()
        {
            UIManager manager = new UIManager();
            UIElement first = new UIElement(10, 10), second = new UIElement(10, 10) { Position = new Vector2(20, 0) };
            manager.AddElement(first);
            manager.AddElement(second);
            int doubles = 0;
            first.DoubleClick += (sender, e) => doubles++;
            second.DoubleClick += (sender, e) => doubles++;

            // Presses on first, second, then first again give no double click because the element
            // changed; the fourth press repeats first within 500 ms, and after a 550 ms pause the
            // pair no longer counts.
            manager.OnMouseDown(At(5, 5));
            manager.OnMouseDown(At(25, 5));
            manager.OnMouseDown(At(5, 5));
            Assert.Equal(0, doubles);
            manager.OnMouseDown(At(5, 5));
            Assert.Equal(1, doubles);
            System.Threading.Thread.Sleep(550);
            manager.OnMouseDown(At(5, 5));
            Assert.Equal(1, doubles);
        }

        private class Thing : GameObjectBase
        {
            private readonly int left_;
            private readonly List<string> log_;
            public Thing(int left, List<string> log) { left_ = left; log_ = log; }
            /// <summary>
            /// The hit area is x in [left, left + 10), so a and b overlap on 5..9.
            /// </summary>
            public override bool IsWithin(int x, int y) { return x >= left_ && x < left_ + 10; }
            public override void Init() { log_.Add(left_ + " init"); }
            public override void Terminate() { log_.Add(left_ + " terminate"); }
            public override void Update() { log_.Add(left_ + " update"); }
            public override void Draw() { log_.Add(left_ + " draw"); }
            public override void OnMouseDown(MouseEventArgs e) { log_.Add(left_ + " down"); }
            public override void OnMouseMove(MouseEventArgs e) { log_.Add(left_ + " move"); }
            public override void OnMouseUp(MouseEventArgs e) { log_.Add(left_ + " up"); }
            public override void OnMouseDoubleClick(MouseEventArgs e) { log_.Add(left_ + " double"); }
        }

        [Fact]
        public void GameObjectsCapturePressesAndFollowTheCapture()
        {
            GameObjectManagerBase manager = new GameObjectManagerBase();
            Thing a = new Thing(0, log_), b = new Thing(5, log_), c = new Thing(20, log_);
            manager.Add(a);
            manager.Add(b);
            manager.Add(c);
            // A double click with nothing pressed is ignored; the press at 7 captures both
            // overlapping objects, which then get the move and the release even at 12 and 30,
            // while the double click at 12 reaches only b, the captured one containing it. After
            // the release, a move at 7 reaches nobody.
            manager.OnMouseDoubleClick(At(7, 0));
            manager.OnMouseDown(At(7, 0));
            manager.OnMouseMove(At(12, 0));
            manager.OnMouseDoubleClick(At(12, 0));
            manager.OnMouseUp(At(30, 0));
            manager.OnMouseMove(At(7, 0));
            // Removal terminates c at once, so the later update and draw cover only a and b, in
            // the order they were added.
            manager.Remove(c);
            manager.Update();
            manager.Draw();
            Assert.Equal(new[] { "0 init", "5 init", "20 init", "0 down", "5 down", "0 move", "5 move", "5 double", "0 up", "5 up",
                "20 terminate", "0 update", "5 update", "0 draw", "5 draw" }, log_);
        }
    }
}
