/*
 * Pins down, by exact expected values, the geometry helpers in Cleanbox and MathHelper, two
 * extension methods, text-file loading, the eight-way GestureDirection type and Helper's file-name
 * and cursor helpers. Angles are radians measured from +Y toward +X, and screen directions take
 * (0, -1) as up. Each Fact builds its own inputs; one writes lines.txt into GameBase.Path and one
 * changes the process-wide Cursor.Current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PrivoRio;
using TDMaths;
using Xunit;

namespace PrivoRio.Tests
{
    public class MathTests
    {
        private const float Pi = (float)Math.PI;

        [Fact]
        public void CleanboxVectorsDistancesAndBoxes()
        {
            // A range of 3 keeps each component in [-3, 3], and a range of 0 must give exactly
            // Vector2.Empty, which serves as the origin in the checks below.
            Vector2 offset = Cleanbox.RandomOffset2D(3);
            Assert.InRange(offset.X, -3, 3);
            Assert.InRange(offset.Y, -3, 3);
            Assert.Equal(Vector2.Empty, Cleanbox.RandomOffset2D(0));
            Vector2 vec = new Vector2(3, 4);
            Cleanbox.Normalize(ref vec);
            Assert.Equal(new Vector2(0.6f, 0.8f), vec);
            Assert.Equal(11, Cleanbox.Dot(new Vector2(1, 2), new Vector2(3, 4)));
            Assert.Equal(1, Cleanbox.SideOfLine(Vector2.Empty, new Vector2(1, 0), new Vector2(0, 1)));
            Assert.Equal(-1, Cleanbox.SideOfLine(Vector2.Empty, new Vector2(1, 0), new Vector2(0, -1)));
            Assert.Equal(25, Cleanbox.Dist2DSquared(Vector2.Empty, new Vector2(3, 4)));
            // InRange is strict: (3, 3.9) is 24.21 squared away, under 25, but (3, 4) is exactly 5
            // away and fails.
            Assert.True(Cleanbox.InRange(Vector2.Empty, new Vector2(3, 3.9f), 5));
            Assert.False(Cleanbox.InRange(Vector2.Empty, new Vector2(3, 4), 5));
            // Within counts the box's far edge, so x = 10 is inside a 0..10 box.
            Assert.True(Cleanbox.Within(new Vector2(10, 0), Vector2.Empty, new Vector2(10, 10)));
            Assert.False(Cleanbox.Within(new Vector2(5, 11), Vector2.Empty, new Vector2(10, 10)));
            Assert.True(Cleanbox.Within(0, 10, 0, 0, 10, 10));
            Assert.False(Cleanbox.Within(-1, 5, 0, 0, 10, 10));
        }

        [Fact]
        public void CleanboxAnglesWrapOnce()
        {
            Assert.Equal(Pi / 2, Cleanbox.AngFromPoint(Vector2.Empty, new Vector2(1, 0)), 4);
            Assert.Equal(Pi / 4, Cleanbox.AngFrom(0, 0, 1, 1), 4);
            Assert.Equal(Pi, Cleanbox.AngFrom(0, 0, 0, -1), 4);
            Assert.Equal(3 * Pi / 2, Cleanbox.AngFrom(0, 0, -1, 0), 4);
            // AngDist takes the short way round: 0.1 and 6.2 are 0.1 + 2Pi - 6.2, about 0.183,
            // apart; the second case needs a single 2Pi shift to give 0.2.
            Assert.Equal(0.18f, Cleanbox.AngDist(0.1f, 6.2f), 2);
            Assert.Equal(0.2f, Cleanbox.AngDist(-0.1f, 0.1f + 2 * Pi), 4);
            // TurnAngle moves toward the target by at most the step, the shorter way: 0.1 toward
            // 6.2 goes back to -0.4 without rewrapping, 1 toward 5 goes back because the gap of 4
            // exceeds Pi, and 1 toward 1.2 lands on the target because the gap is under the step.
            Assert.Equal(-0.4f, Cleanbox.TurnAngle(0.1f, 6.2f, 0.5f), 4);
            Assert.Equal(1.5f, Cleanbox.TurnAngle(1, 2, 0.5f), 4);
            Assert.Equal(0.5f, Cleanbox.TurnAngle(1, 5, 0.5f), 4);
            Assert.Equal(1.2f, Cleanbox.TurnAngle(1, 1.2f, 0.5f), 4);
        }

        [Fact]
        public void PointInPolyCountsTheLeftEdgeOnly()
        {
            List<Vector2> square = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 10), new Vector2(0, 10) };
            Assert.True(Cleanbox.PointInPoly(new Vector2(5, 5), square));
            Assert.False(Cleanbox.PointInPoly(new Vector2(15, 5), square));
            // A point on the left edge counts as inside; one on the right edge does not.
            Assert.True(Cleanbox.PointInPoly(new Vector2(0, 5), square));
            Assert.False(Cleanbox.PointInPoly(new Vector2(10, 5), square));
            Assert.False(Cleanbox.PointInPoly(new Vector2(1, 1), square.GetRange(0, 2)));
        }

        [Fact]
        public void SegmentsIntersectExceptAtSharedEndsAndAtA()
        {
            Assert.True(Cleanbox.Intersect_2DLines(0, 0, 2, 0, 1, -1, 1, 1));
            Assert.Equal(new Vector2(1, 0), Cleanbox.Intersect_2DLinesPoint(0, 0, 2, 0, 1, -1, 1, 1));
            // Touching at B counts, touching at A does not.
            Assert.True(Cleanbox.Intersect_2DLines(0, 0, 1, 0, 1, -1, 1, 1));
            Assert.False(Cleanbox.Intersect_2DLines(1, 0, 2, 0, 1, -1, 1, 1));
            // Segments that share only an endpoint, parallel segments, and a segment lying past
            // the other's end all report no intersection, and the point form then returns
            // Vector2.Empty.
            Assert.False(Cleanbox.Intersect_2DLines(0, 0, 2, 0, 2, 0, 3, 3));
            Assert.False(Cleanbox.Intersect_2DLines(0, 0, 2, 0, 0, 1, 2, 1));
            Assert.False(Cleanbox.Intersect_2DLines(0, 0, 2, 0, 3, -1, 3, 1));
            Assert.Equal(Vector2.Empty, Cleanbox.Intersect_2DLinesPoint(0, 0, 2, 0, 3, -1, 3, 1));
        }

        [Fact]
        public void MathHelperAndExtensions()
        {
            Assert.Equal(11, MathHelper.Dot(new Vector2(1, 2), new Vector2(3, 4)));
            // The closest of 8 clockwise frames from up, and up again just counter-clockwise of up.
            Assert.Equal(new[] { 0, 2, 4, 6, 1, 1, 0 }, new[] { new Vector2(0, -1), new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0),
                new Vector2(1, -1), new Vector2(0.6428f, -0.766f), new Vector2(-0.1f, -1) }.Select(dir => MathHelper.GetDirectionFrame(dir, 8)));
            // With 4 frames, (0.5, 1) is about 27 degrees from straight down, so it gives frame 2.
            Assert.Equal(2, MathHelper.GetDirectionFrame(new Vector2(0.5f, 1), 4));
            Assert.Equal(new Vector2(0.6f, 0.8f), MathHelper.Normalize(new Vector2(3, 4)));
            Assert.True(MathHelper.IsInRange(3, 1, 3));
            Assert.False(MathHelper.IsInRange(4, 1, 3));
            Assert.Equal(25, MathHelper.DistanceSq(new Vector2(1, 1), new Vector2(4, 5)));
            Assert.Equal(new[] { 0f, 0.5f, 1f }, new[] { -2f, 0.5f, 3f }.Select(value => MathHelper.Clamp(value, 0, 1)));
            RectangleF rect = new RectangleF(1, 2, 10, 20);
            // Unlike RectangleF.Contains, the right edge 1 + 10 = 11 and the bottom edge 2 + 20 =
            // 22 count as inside.
            Assert.True(rect.ContainsInclusive(11f, 22f));
            Assert.False(rect.ContainsInclusive(11.5f, 22f));
            Assert.Equal(new Vector2(6, 12), rect.GetCenter());
            Assert.Equal("x: 1 y: 2 z: 3", StringHelper.ToString(new Vector3(1, 2, 3)));
        }

        [Fact]
        public void TextFileLinesAreReadBesideTheAssemblies()
        {
            // LoadFromTextFile finds the name under GameBase.Path; the blank middle line comes
            // back as an empty string and the final newline adds no entry.
            File.WriteAllText(Path.Combine(GameBase.Path, "lines.txt"), "first\n\nthird\n");
            Assert.Equal(new[] { "first", "", "third" }, Cleanbox.LoadFromTextFile("lines.txt"));
        }

        private static GestureDirection Dir(int dir)
        {
            return new GestureDirection(dir);
        }

        [Fact]
        public void GesturesFromStrokes()
        {
            // With y growing downward, straight up is N, the two upper diagonals are 7 and 1, and
            // a stroke only 5 pixels left of vertical still gives 0.
            Vector2 centre = new Vector2(100, 100);
            Assert.Equal(new[] { GestureDirection.N, GestureDirection.E, GestureDirection.S, GestureDirection.W, 7, 1, 0 }
                .Select(Dir),
                new[] { new Vector2(100, 50), new Vector2(150, 100), new Vector2(100, 150), new Vector2(50, 100),
                    new Vector2(50, 50), new Vector2(150, 50), new Vector2(95, 50) }
                .Select(end => GestureDirection.Create(centre, end)));
        }

        [Fact]
        public void GestureComparisonsWrapAround()
        {
            // Arithmetic wraps modulo 8: 1 - 3 = -2 becomes 6, and 6 + 3 = 9 becomes 1.
            Assert.Equal(Dir(6), Dir(1) - Dir(3));
            Assert.Equal(Dir(1), Dir(6) + Dir(3));
            // Ordering goes the short way round: 0 is one step clockwise of 7, and two directions
            // 4 apart each compare greater than the other.
            Assert.True(Dir(7) < Dir(0));
            Assert.False(Dir(0) < Dir(7));
            Assert.True(Dir(0) > Dir(4) && Dir(4) > Dir(0));
            // Tolerance 0 allows a one-step clockwise lead but not a two-step one (7 to 1 across
            // 0); tolerance 1 allows it. Equals accepts differences up to the tolerance: 0 and 7
            // differ by 1, and 7 and 1 differ by 2.
            Assert.True(Dir(0).GreaterThan(Dir(7), 0));
            Assert.True(Dir(7).LesserThan(Dir(0), 0));
            Assert.False(Dir(1).GreaterThan(Dir(7), 0));
            Assert.True(Dir(1).GreaterThan(Dir(7), 1));
            Assert.True(Dir(0).Equals(Dir(7), 1));
            Assert.True(Dir(7).Equals(Dir(1), 2));
            Assert.False(Dir(7).Equals(Dir(1), 1));
        }

        [Fact]
        public void GestureFilterAndClockwiseRuns()
        {
            // From 0, 1, 2, 3 with tolerance 1 only 0 and 2 remain: the neighbours one step apart
            // collapse, while 0 and 2, two steps apart, both stay.
            Assert.Equal(new[] { 0, 2 }.Select(Dir), GestureDirection.Filter(new[] { 0, 1, 2, 3 }.Select(Dir).ToList(), 1));
            // A run may repeat a direction and wrap past 0; a two-step jump needs tolerance 1, a
            // counter-clockwise step fails, and a single direction is not a run.
            Assert.True(GestureDirection.IsContinuousClockwise(new[] { 6, 7, 7, 0, 1 }.Select(Dir).ToList(), 0));
            Assert.False(GestureDirection.IsContinuousClockwise(new[] { 0, 2 }.Select(Dir).ToList(), 0));
            Assert.True(GestureDirection.IsContinuousClockwise(new[] { 0, 2 }.Select(Dir).ToList(), 1));
            Assert.False(GestureDirection.IsContinuousClockwise(new[] { 1, 0 }.Select(Dir).ToList(), 1));
            Assert.False(GestureDirection.IsContinuousClockwise(new[] { 1 }.Select(Dir).ToList(), 1));
        }

        [Fact]
        public void HelperPrefixesFileNamesAndSetsTheCursor()
        {
            // The prefix goes on the file name only, and the result is joined under the base
            // directory.
            Assert.Equal(Path.Combine("/game", "art", "hd_tree.png"), Helper.GetFileNameWithPrefix("/game", "art/tree.png", "hd_"));
            Helper.SetCursorWaiting(true);
            Assert.Equal(Cursors.WaitCursor, Cursor.Current);
            Helper.SetCursorWaiting(false);
            Assert.Equal(Cursors.Default, Cursor.Current);
        }
    }
}
