/*
 * Formats a Vector3 for debug text, e.g. "x: 1 y: 2 z: 3".
 */
using TDMaths;

namespace PrivoRio
{
    public static class StringHelper
    {
        public static string ToString(Vector3 vec3)
        {
            return "x: " + vec3.X + " y: " + vec3.Y + " z: " + vec3.Z;
        }
    }
}
