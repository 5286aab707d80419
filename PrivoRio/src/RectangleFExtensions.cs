/*
 * Adds extension methods on RectangleF: a point test with all four edges inclusive, and the centre
 * as a Vector2 for the vector code.
 */
using System;
using System.Drawing;
using TDMaths;

namespace PrivoRio
{
    public static class RectangleFExtensions
    {
        public static Boolean ContainsInclusive(this RectangleF rect, float x, float y)
        {
          return x >= rect.Left && x <= rect.Right && y >= rect.Top && y <= rect.Bottom;
        }

        public static Vector2 GetCenter(this RectangleF rect) 
        {
          return new Vector2(rect.Left + (rect.Width / 2), rect.Top + (rect.Height / 2));
        }
    }
}
