/*
 * Holds stateless helpers for 2D game logic: random sprays, vector products, distance and box
 * tests, angles, point-in-polygon, segment intersection and reading text lines under
 * GameBase.Path. The angles are radians, with 0 towards +Y and π/2 towards +X, as produced by
 * AngFrom and consumed by AngDist and TurnAngle. Each of those wraps its input by at most one 2π
 * step.
 */
using System;
using System.Collections.Generic;
using TDMaths;
using System.IO;

namespace PrivoRio
{
	public static class Cleanbox
	{
		/// <summary>
		/// One generator created once and shared by RandomNo and RandomOffset2D.
		/// </summary>
		private static Random RandomNumberGenerator = new Random();

    public static float RandomNo()
    {
      // Returns a value in [0, 1).
      return (float)RandomNumberGenerator.NextDouble();
    }

    public static Vector2 RandomOffset2D(float spraysize)
    {
      // Each component lies in [-spraysize, spraysize), so offsets fill a square rather than a
      // circle; a zero size returns Vector2.Empty without drawing random numbers.
      if (spraysize == 0.0f)
        return Vector2.Empty;
      return new Vector2(((float)RandomNumberGenerator.NextDouble() * 2 - 1) * spraysize, ((float)RandomNumberGenerator.NextDouble() * 2 - 1) * spraysize);
    }

    public static void Normalize(ref Vector2 vec)
    {
      vec = vec * (1 / vec.Length());
    }

    public static float Dot(Vector2 vec1, Vector2 vec2)
    {
      return vec1.X * vec2.X + vec1.Y * vec2.Y;
    }

    public static float SideOfLine(Vector2 start, Vector2 end, Vector2 testpoint)
    {
      // The 2D cross product of (end - start) and (testpoint - start): for start (0,0) and end
      // (1,0), test (0,1) gives 1, (0,-1) gives -1 and a point on the line gives 0.
      return (end.X - start.X) * (testpoint.Y - start.Y) - (end.Y - start.Y) * (testpoint.X - start.X);
    }

    public static float SignOfFloat(float value)
    {
      if (value > 0) return 1.0f;
      if (value < 0) return -1.0f;
      return 0.0f;
    }

    public static float Dist2DSquared(Vector2 a, Vector2 b)
    {
      // Squared distance avoids a square root; compare it against squared ranges, as InRange does.
      float xDiff = a.X - b.X;
      float yDiff = a.Y - b.Y;

      return (xDiff * xDiff) + (yDiff * yDiff);
    }

    public static bool InRange(Vector2 a, Vector2 b, float range)
    {
      float dist = Dist2DSquared(a, b);

      // The comparison is strict, so a point exactly at range counts as out of range.
      return dist < (range * range);
    }

    public static bool Within(Vector2 testpoint, Vector2 topleft, Vector2 bottomright)
    {
      // Edges are inclusive; if the corners are swapped on an axis, every point fails.
      if (testpoint.X < topleft.X)
        return false;
      if (testpoint.X > bottomright.X)
        return false;
      if (testpoint.Y < topleft.Y)
        return false;
      if (testpoint.Y > bottomright.Y)
        return false;
      return true;
    }

      public static bool Within(float testpointx, float testpointy, float left, float top, float right, float bottom)
      {
          if (testpointx < left)
              return false;
          if (testpointx > right)
              return false;
          if (testpointy < top)
              return false;
          if (testpointy > bottom)
              return false;
          return true;
      }

    ///<summary>Finds the angle from pos1 to pos2</summary>
    public static float AngFromPoint(Vector2 pos1, Vector2 pos2)
    {
      return AngFrom(pos1.X, pos1.Y, pos2.X, pos2.Y);
    }

    ///<summary>Finds the angle from (x1,y1) to (x2,y2)</summary>
    public static float AngFrom(float x1, float y1, float x2, float y2)
    {
      float xdist = x1 - x2;
      float ydist = y1 - y2;
      float ang;
      // A purely horizontal offset is handled here because Atan(xdist / ydist) would divide by
      // zero; identical points land here too and give 3π/2.
      if (ydist == 0)
        if (xdist < 0)
          ang = (3 * (float)Math.PI) / 2;
        else
          ang = (float)Math.PI / 2;
      else
      {
        // Atan gives (-π/2, π/2), and the extra π when ydist > 0 selects the half-plane. Example:
        // (0,0) to (1,0) takes the branch above, 3π/2, then adds π for 5π/2, which wraps to π/2;
        // (0,0) to (1,1) gives π/4 + π + π, which wraps to π/4.
        ang = (float)Math.Atan(xdist / ydist) + (float)Math.PI;
        if (ydist > 0)
          ang += (float)Math.PI;
      }

      ang += (float)Math.PI;
      if (ang > (2 * Math.PI))
        ang -= (float)(2 * Math.PI);
      if (ang < 0)
        ang += (float)(2 * Math.PI);
      return ang;
    }

    public static float AngDist(float CurrentAngle, float TargetAngle)
    {
      // Inputs must lie within (-2π, 4π] to wrap correctly. The result is the shorter arc, in [0,
      // π] for wrapped inputs: current 0.1 and target 6.2 give 6.1 one way and about 0.18 the
      // other, so 0.18.
      if (CurrentAngle > (2 * Math.PI))
        CurrentAngle -= (float)(2 * Math.PI);
      if (CurrentAngle < 0)
        CurrentAngle += (float)(2 * Math.PI);
      if (TargetAngle > (2 * Math.PI))
        TargetAngle -= (float)(2 * Math.PI);
      if (TargetAngle < 0)
        TargetAngle += (float)(2 * Math.PI);
      float clockwisedist = Math.Abs(CurrentAngle - TargetAngle);
      float anticlockwisedist = Math.Abs((2 * (float)Math.PI) - clockwisedist);
      if (clockwisedist < anticlockwisedist)
        return clockwisedist;
      return anticlockwisedist;
    }

    public static float TurnAngle(float CurrentAngle, float TargetAngle, float TurnSpeed)
    {
      if (CurrentAngle > (2 * Math.PI))
        CurrentAngle -= (float)(2 * Math.PI);
      if (CurrentAngle < 0)
        CurrentAngle += (float)(2 * Math.PI);
      if (TargetAngle > (2 * Math.PI))
        TargetAngle -= (float)(2 * Math.PI);
      if (TargetAngle < 0)
        TargetAngle += (float)(2 * Math.PI);
      // Steps by TurnSpeed along the shorter arc and snaps to the target once the direct
      // difference is below TurnSpeed. The result is not wrapped: current 0.1, target 6.2 and
      // speed 0.5 give -0.4, which the next call wraps to about 5.88.
      float difference = TargetAngle - CurrentAngle;
      if (Math.Abs(difference) < TurnSpeed)
        return TargetAngle;
      if (difference < 0)
      {
        if (Math.Abs(difference) < Math.Abs(((2 * (float)Math.PI) - Math.Abs(difference))))
          return CurrentAngle - TurnSpeed;
        return CurrentAngle + TurnSpeed;
      }
      else
      {
        if (Math.Abs(difference) < Math.Abs(((2 * (float)Math.PI) - Math.Abs(difference))))
          return CurrentAngle + TurnSpeed;
        return CurrentAngle - TurnSpeed;
      }
    }

    /// <summary>
    /// Even-odd ray test: it counts the edges crossed to the right of pos, starting with the edge
    /// from the last vertex to the first, and an odd count means inside. Fewer than three vertices
    /// always give false.
    /// </summary>
    public static bool PointInPoly(Vector2 pos, List<Vector2> p)
    {
      if (p.Count < 3)
        return false;
      float testx = pos.X;
      float testy = pos.Y;
      float testprogressionx;
      float testprogressiony;

      // start with last point
      float startingx;
      float startingy;

      int c = 0;

      startingx = p[p.Count - 1].X;
      startingy = p[p.Count - 1].Y;

      foreach (Vector2 point in p)
      {
        testprogressionx = point.X;
        testprogressiony = point.Y;
        // The half-open test counts a vertex shared by two edges only once and skips horizontal
        // edges, so the division below never has a zero denominator.
        if ((testprogressiony <= testy && testy < startingy) ||
          (startingy <= testy && testy < testprogressiony))
        {
          // The x of the edge at height testy; a crossing counts when pos lies left of it.
          if (testx < (startingx - testprogressionx) * (testy - testprogressiony) / (startingy - testprogressiony) + testprogressionx)
          {
            c++;
          }
        }

        startingx = testprogressionx;
        startingy = testprogressiony;
      }

      // return count from list
      return ((c % 2) == 1);
    }

    /// <summary>
    /// Tests segments AB and CD. alongAB is the fraction along AB and alongCD the fraction along
    /// CD, and both must lie in [0, 1]. Example: A(0,0), B(2,0), C(1,-1), D(1,1) give numeratorAB
    /// 2, denominator 4 and numeratorCD 2, so 0.5 and 0.5, which intersect.
    /// </summary>
    public static bool Intersect_2DLines(float ax, float ay, float bx, float by,
                         float cx, float cy, float dx, float dy)
    {
      //don't compare at end points ( for lines )
      if ((ax == cx && ay == cy) || (ax == dx && ay == dy) || (bx == cx && by == cy) || (bx == dx && by == dy))
        return false;

      float numeratorAB = (ay - cy) * (dx - cx) - (ax - cx) * (dy - cy);
      float denominator = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
      float numeratorCD = (ay - cy) * (bx - ax) - (ax - cx) * (by - ay);
      // A denominator of zero means parallel or collinear segments. A numeratorAB of zero means A
      // lies on line CD, so touching at A is rejected, while touching at B (alongAB = 1) still
      // counts.
      if (denominator == 0 || numeratorAB == 0)
        return false;
      float alongAB = numeratorAB / denominator;
      float alongCD = numeratorCD / denominator;
      return (alongAB <= 1 && alongAB >= 0) && (alongCD <= 1 && alongCD >= 0);
    }

      public static Vector2 Intersect_2DLinesPoint(float ax, float ay, float bx, float by,
                           float cx, float cy, float dx, float dy)
      {
          //don't compare at end points ( for lines )
          if ((ax == cx && ay == cy) || (ax == dx && ay == dy) || (bx == cx && by == cy) || (bx == dx && by == dy))
              return Vector2.Empty;

          float numeratorAB = (ay - cy) * (dx - cx) - (ax - cx) * (dy - cy);
          float denominator = (bx - ax) * (dy - cy) - (by - ay) * (dx - cx);
          float numeratorCD = (ay - cy) * (bx - ax) - (ax - cx) * (by - ay);
          if (denominator == 0 || numeratorAB == 0)
              return Vector2.Empty;

          float alongAB = numeratorAB / denominator;
          float alongCD = numeratorCD / denominator;
          Vector2 line1 = new Vector2(ax - bx, ay - by);

          if ((alongAB <= 1 && alongAB >= 0) && (alongCD <= 1 && alongCD >= 0))
          {
              // Equals A + (B - A) * alongAB; the example above gives (1, 0).
              return new Vector2(ax, ay) - line1 * alongAB;
          }
          else
          {
              return Vector2.Empty;
          }
      }

    public static List<string> LoadFromTextFile(string filename)
    {
      List<string> result = new List<string>();
      // The path is relative to GameBase.Path, and every line is kept, including empty ones;
      // StreamReader throws if the file is missing.
      using (StreamReader reader = new StreamReader(System.IO.Path.Combine(GameBase.Path, filename)))
      {
        String line;
        while ((line = reader.ReadLine()) != null)
        {
          result.Add(line);
        }
        reader.Close();
      }
      return result;
    }
  }
}
