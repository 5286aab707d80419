/*
 * Groups child animatables into one effect, each starting after its own delay measured from the
 * effect's first update. All children share the effect's graphics object, which both Add and the
 * GraphicsObject setter push down to them. The effect counts as completed only when every child
 * has started and completed. Cloning deep-copies the children so that clones run independently.
 */
using System;
using System.Collections.Generic;

namespace TDGapiDraw
{
    public class AnimatedEffect : Animatable
    {
        public class TimeAnimatable
        {
            public float TimeToStart;
            public Animatable Animatable;
            public TimeAnimatable(float timeToStart, Animatable animatable)
            {
                TimeToStart = timeToStart;
                Animatable = animatable;
            }
        }
        /// <summary>
        /// Accumulated seconds since the first Update; it is not reset, and Clone copies its
        /// current value.
        /// </summary>
        float time_;//in seconds
        List<TimeAnimatable> animatables_ = new List<TimeAnimatable>();
        public AnimatedEffect(GraphicsObject go)
        {
            graphicsObject_ = go;
        }
        public void Add(Animatable animatable)
        {
            Add(animatable, 0);
        }
        public void Add(Animatable animatable, float timeToStart)
        {
            animatables_.Add(new TimeAnimatable(timeToStart, animatable));
            // Children added before a graphics object is set receive null and get the object later
            // through the setter.
            animatable.GraphicsObject = graphicsObject_;
        }
        public override object Clone()
        {
            AnimatedEffect clone = (AnimatedEffect)base.Clone();
            clone.animatables_ = new List<TimeAnimatable>();
            foreach (TimeAnimatable ta in animatables_)
            {
                // Each cloned child has a null graphics object until the clone's setter is called.
                clone.animatables_.Add(new TimeAnimatable(ta.TimeToStart, (Animatable)ta.Animatable.Clone()));
            }
            return clone;
        }
        public override GraphicsObject GraphicsObject
        {
            get { return base.GraphicsObject; }
            set
            {
                base.GraphicsObject = value;
                foreach (TimeAnimatable ta in animatables_)
                {
                    ta.Animatable.GraphicsObject = value;
                }
            }
        }
        public override void Update(TimeSpan timeElapsed)
        {
            bool isCompleted = true;
            time_ += (float)timeElapsed.TotalSeconds;
            foreach (TimeAnimatable ta in animatables_)
            {
                // Example: a child with TimeToStart 0.5 is skipped until time_ reaches 0.5, then
                // receives the whole frame's elapsed time, not only the part after its start.
                if (time_ >= ta.TimeToStart)
                {
                    ta.Animatable.Update(timeElapsed);
                    if (!ta.Animatable.IsCompleted)
                        isCompleted = false;
                }
                else
                    isCompleted = false;
            }
            // An effect with no children is completed on its first update.
            IsCompleted = isCompleted;
        }
    }
}
