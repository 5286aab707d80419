/*
 * A 2D vector of floats for positions, offsets and directions.
 */
namespace TDMaths
{
    public struct Vector2
    {
        public float X;
        public float Y;

        /// <summary>
        /// The zero vector; DrawLines passes it as the default offset.
        /// </summary>
        public static readonly Vector2 Empty = new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public static Vector2 operator +(Vector2 lhs, Vector2 rhs)
        {
            return new Vector2(lhs.X + rhs.X, lhs.Y + rhs.Y);
        }

        public static Vector2 operator -(Vector2 lhs, Vector2 rhs)
        {
            return new Vector2(lhs.X - rhs.X, lhs.Y - rhs.Y);
        }

        /// <summary>
        /// Only vector times float is defined, so the scalar must come second.
        /// </summary>
        public static Vector2 operator *(Vector2 vec, float scale)
        {
            return new Vector2(vec.X * scale, vec.Y * scale);
        }

        /// <summary>
        /// Skips the square root, so (3,4) gives 25 where Length gives 5.
        /// </summary>
        public float LengthSq()
        {
            return X * X + Y * Y;
        }

        public float Length()
        {
            return (float)System.Math.Sqrt(LengthSq());
        }

        /// <summary>
        /// Scales this vector in place to length 1.
        /// </summary>
        public void Normalize()
        {
            // (3,4) becomes (0.6,0.8); a zero vector divides 0 by 0 and leaves both components
            // NaN.
            float length = Length();
            X /= length;
            Y /= length;
        }
    }
}
