namespace TDMaths
{
    /// <summary>
    /// Four floats and nothing more, so a local is definitely assigned once X, Y, Z and W are.
    /// </summary>
    public struct Vector4
    {
        public float X;
        public float Y;
        public float Z;
        public float W;

        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }
    }
}
