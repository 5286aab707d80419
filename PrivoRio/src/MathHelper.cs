using System;
using TDMaths;

namespace PrivoRio
{
    public static class MathHelper
    {
        public static float TWOPI         = (float)(2.0f * Math.PI);
        public static float ONEANDHALFPI  = (float)(1.5f * Math.PI);
        public static float HALFPI        = (float)(0.5 * Math.PI);



        /// <summary>
        /// quick and dirty dot product
        /// </summary>
        public static float Dot(Vector2 lhs, Vector2 rhs)
        {
            return lhs.X * rhs.X + lhs.Y * rhs.Y;
        }

        /// <summary>
        /// computes the closest animation frame to the given direction.
        /// </summary>
        public static int GetDirectionFrame(Vector2 dir, int frameCount)
        {
            float	angle = (float)(Math.Atan2(dir.Y, dir.X) + Math.PI);
            angle -= MathHelper.HALFPI;
            if(angle < 0f)
                angle += MathHelper.TWOPI;

            return (int)Math.Round(angle / MathHelper.TWOPI * frameCount) % frameCount;
        }

        /// <summary>
        /// returns a normalized copy of the given vector.
        /// </summary>
        public static Vector2 Normalize(Vector2 vec)
        {
	        float	len = vec.Length();
	        vec.X = vec.X / len;
	        vec.Y = vec.Y / len;
            return vec;
        }

        /// <summary>
        /// returns true if test is inside the range defined by max and min.  false otherwise.
        /// </summary>
        public static bool IsInRange(int testee, int min, int max)
        {
            return (testee <= max && min <= testee);
        }

        /// <summary>
        /// gets the distance squared between the two vectors.  cheaper than
        /// Distance and useful for comparing lengths.
        /// </summary>
        public static float DistanceSq(Vector2 lhs, Vector2 rhs)
        {
            return (lhs - rhs).LengthSq();
        }

        /// <summary>
        /// restricts the value to the specified range.
        /// </summary>
        /// <param name="value">value to clamp</param>
        /// <param name="min">minimum the value can become.</param>
        /// <param name="max">maximum the value can become.</param>
        /// <returns>the clamped value.</returns>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                value = min;
            if (max < value)
                value = max;

            return value;
        }
    }
}
