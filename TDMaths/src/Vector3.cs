/*
 * Holds three float coordinates, with a constructor and the zero vector as Empty, and defines no
 * arithmetic.
 */
namespace TDMaths
{
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public static readonly Vector3 Empty = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
