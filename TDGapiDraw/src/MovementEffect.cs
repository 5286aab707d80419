/*
 * Moves a graphics object at a constant velocity scaled by elapsed seconds. It completes after
 * TimeToLive seconds when that is positive; otherwise it runs indefinitely.
 */
using System;
using TDMaths;

namespace TDGapiDraw
{
    public class MovementEffect:Animatable
    {
        public Vector2 Velocity;
        public float TimeToLive = -1;        //seconds
        public MovementEffect(GraphicsObject go)
        {
            graphicsObject_ = go;
        }
        public override void Update(TimeSpan timeElapsed)
        {
            if (IsCompleted)
                return;
            float timeElapsedInSecond = (float)timeElapsed.TotalSeconds;
            // Example: velocity (100, 0) and a 0.05 s frame move the object 5 units right.
            graphicsObject_.Position += Velocity * timeElapsedInSecond;
            if (TimeToLive > 0)
            {
                TimeToLive -= timeElapsedInSecond;
                if (TimeToLive <= 0)
                    IsCompleted = true;
            }
        }
    }
}
