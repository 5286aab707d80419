/*
 * Maps a stroke segment onto one of eight direction steps numbered clockwise, and compares steps
 * with wraparound at 8. Create turns one segment into a step. Filter then drops steps that stay
 * within tolerance of the last kept one, and IsContinuousClockwise asks whether each step holds or
 * turns clockwise. GreaterThan and LesserThan do all the tolerant comparing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TDMaths;

namespace PrivoRio
{
    public struct GestureDirection
    {
        /// <summary>
        /// Steps run clockwise: N 0, E 2, S 4, W 6. ToString prints the odd values between them as
        /// plain numbers.
        /// </summary>
        public const int Count = 8;
        public const int N = 0;
        public const int E = 2;
        public const int S = 4;
        public const int W = 6;

        /// <summary>
        /// The constructor stores any int unchanged, but the wrapping and the comparisons expect 0
        /// to Count - 1.
        /// </summary>
        private int dir_;

        /// <summary>
        /// ˝¸´Â ±âÁŘŔ¸·Î 0.
        /// ˝Ă°č ąćÇâŔ¸·Î 1, 2, ... , 7 ŔÓ. ˝Ă°č ąćÇâŔÇ ¸í·ÉŔ¸·Î displacement ŔĚµż ˝Ă ŔüĂĽ×ř 8µîşĐÇĎżě °ˇ»óŔÇ ş×ĹÍ¸¦ Ć÷ÇÔÇĎż© ŔűżëÇŘ łŞ¸ÓÁö ´Ü°č¶óµµ °řĂĽ×řŔĚ µĘ.
        /// </summary>
        public GestureDirection(int dir)
        {
            this.dir_ = dir;
        }

        public bool Equals(GestureDirection rhs, int tolerance)
        {
            // Tolerance t accepts rhs up to t steps away either way. GreaterThan and LesserThan
            // each span one step more than the value passed to them, so they get t - 1.
            if (tolerance > 0)
            {
                return this == rhs || this.GreaterThan(rhs, tolerance - 1) || this.LesserThan(rhs, tolerance - 1);
            }
            else
            {
                return this == rhs;
            }
        }

        public bool GreaterThan(GestureDirection rhs, int tolerance)
        {
            // The second test counts the distance across the wrap. With this 0 and rhs 7, rhs -
            // this is 7, the top of that range, so N counts as one step clockwise of 7.
            return MathHelper.IsInRange(dir_ - rhs.dir_, 1, tolerance + 1) || MathHelper.IsInRange(rhs.dir_ - dir_, Count - (tolerance + 1), Count - 1);
        }

        public bool GreaterThanOrEquals(GestureDirection rhs, int tolerance)
        {
            return this.GreaterThan(rhs, tolerance) || this.Equals(rhs, 0);
        }

        public bool LesserThan(GestureDirection rhs, int tolerance)
        {
            return MathHelper.IsInRange(rhs.dir_ - dir_, 1, tolerance + 1) || MathHelper.IsInRange(dir_ - rhs.dir_, Count - (tolerance + 1), Count - 1);
        }

        public override string ToString()
        {
            string dir = "Direction:";

            switch (dir_)
            {
                case N: dir += "N"; break;
                case S: dir += "S"; break;
                case E: dir += "E"; break;
                case W: dir += "W"; break;
                default: dir += this.dir_; break;
            }

            return dir;
        }

        public static GestureDirection operator -(GestureDirection lhs, GestureDirection rhs)
        {
            // lhs is a struct copy, so the caller's value is untouched. One addition of Count
            // brings the result back into range: 1 - 3 gives -2, then 6.
            lhs.dir_ -= rhs.dir_;

            if (lhs.dir_ < 0)
            {
                lhs.dir_ += Count;
            }

            return lhs;
        }

        public static GestureDirection operator +(GestureDirection lhs, GestureDirection rhs)
        {
            lhs.dir_ += rhs.dir_;

            // For example, 6 + 3 gives 9, then 1.
            if (lhs.dir_ >= Count)
            {
                lhs.dir_ -= Count;
            }

            return lhs;
        }

        public static bool operator ==(GestureDirection lhs, GestureDirection rhs)
        {
            return (lhs.dir_ == rhs.dir_);
        }

        public static bool operator !=(GestureDirection lhs, GestureDirection rhs)
        {
            return !(lhs == rhs);
        }

        public static bool operator <(GestureDirection lhs, GestureDirection rhs)
        {
            // True only when rhs is exactly one step clockwise of lhs, 7 before 0 included.
            return (1 == rhs.dir_ - lhs.dir_) || (Count - 1 == lhs.dir_ - rhs.dir_);
        }

        public static bool operator <=(GestureDirection lhs, GestureDirection rhs)
        {
            return lhs == rhs || lhs < rhs;
        }

        public static bool operator >(GestureDirection lhs, GestureDirection rhs)
        {
            // Any pair that is neither equal nor one step apart in this order counts as greater,
            // so 0 > 4 and 4 > 0 both hold.
            return !(lhs == rhs || lhs < rhs);
        }

        public static bool operator >=(GestureDirection lhs, GestureDirection rhs)
        {
            return lhs == rhs || lhs > rhs;
        }

        public static float AnglePerSlice()
        {
            return (float)Math.PI / 4f;
        }

        /// <summary>
        /// ˝ÇÁ¦ łŞŔÇ Ć÷ŔÎĹÍ´Â ŔçĹ»Ŕç°ˇ ÇĘżäÇĎ´Ů. display×řŔĚ yÇ×ŔÇ vectorŔŮżˇĽ­·Î
        /// </summary>
        public static GestureDirection Create(Vector2 start, Vector2 end)
        {
            float anglePerSlice = AnglePerSlice();

            // The vector runs from end back to start. Acos of its normalised Y gives its angle
            // from the +Y axis, from 0 to PI. A leftward stroke replaces that angle with 2 PI
            // minus it.
            Vector2 vector = start - end;
            vector.Normalize();

            bool leftSided = end.X < start.X;

            float angle = (float)Math.Acos(vector.Y);
            if (leftSided)
            {
                angle = 2 * (float)Math.PI - angle;
            }

            // Truncation picks the slice below, and the remainder decides whether to round up. An
            // angle of 3.4 slices leaves 0.4 slice, which is under half, so the result stays 3.
            float updown = angle / anglePerSlice;  // updown ŔĚ 5.9 °ˇ łŞżŔ¸é
            int dir = (int)updown;                 // 5
            float round = angle - dir * anglePerSlice;  // 0.9 2¶óµđ¸é Â÷ŔĚ°ˇ Ĺ«ŔĚ ľřŔ˝.
            GestureDirection gestureDir = new GestureDirection(dir);   // N, E.. single vector
            if (round > (anglePerSlice / 2.0f))               // dir = dir + 1 by round °ŞŔĚ łŞżŔ¸é
            {
                gestureDir += new GestureDirection(1);       // updown 5ľ¶°ˇ 6. ŔĚ·µ °ÍŔĚ śĺŔ§ÇěžßÇÔ
            }
            return gestureDir;
        }

        public static List<GestureDirection> Filter(List<GestureDirection> dirs, int tolerance)
        {
            // Lists of zero or one step come back as the same instance. Longer lists yield a new
            // list that always starts with the first step.
            if (dirs.Count <= 1)
            {
                return dirs;
            }

            List<GestureDirection> filtered = new List<GestureDirection>();

            GestureDirection lastDir = dirs[0];
            filtered.Add(lastDir);

            for (int index = 1; index < dirs.Count; ++index)
            {
                // Each step is compared with the last kept step, not the previous input. If 1 is
                // within tolerance of 0 but 2 is not, then 0,1,2,3 becomes 0,2.
                if (!lastDir.Equals(dirs[index], tolerance))
                {
                    filtered.Add(dirs[index]);
                    lastDir = dirs[index];
                }
            }

            return filtered;
        }

        public static bool IsContinuousClockwise(List<GestureDirection> dirs, int tolerance)
        {
            if (dirs.Count <= 1)
            {
                return false;
            }
            GestureDirection lastDir = dirs[0];

            bool isClockwise = true;

            for (int index = 1; index < dirs.Count; ++index)
            {
                // Each step must equal the one before or lie clockwise of it within tolerance + 1
                // steps. The first step that falls back or jumps further ends the check with
                // false.
                if (!dirs[index].GreaterThanOrEquals(lastDir, tolerance))      // d[1] > d[0]
                {
                    isClockwise = false;
                    break;
                }

                lastDir = dirs[index];
            }

            return isClockwise;
        }
    }
}
