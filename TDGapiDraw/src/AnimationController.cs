/*
 * Steps a graphics object's texture coordinates through the frames of an Animation as time passes.
 * Elapsed milliseconds accumulate, and one frame is advanced when a frame's worth has built up.
 * Looping animations wrap to their first frame; others hold the last frame and complete. The
 * Animation must be set before a graphics object is assigned, because the setter reads its start
 * frame.
 */
using System;

namespace TDGapiDraw
{
    public class AnimationController : Animatable
    {
        public int CurrentFrame;
        private float animationTimeInMS_;
        private Animation animation_;
        public override GraphicsObject GraphicsObject
        {
            get { return base.GraphicsObject; }
            set
            {
                base.GraphicsObject = value;
                if (this.GraphicsObject != null)
                {
                    // Shows the first frame at once, before any Update.
                    this.GraphicsObject.Texcoord = animation_.AnimationSet[animation_.StartFrame];
                }
            }
        }

        public Animation Animation
        {
            get { return animation_; }
            // Switching animation restarts from its first frame.
            set { animation_ = value; CurrentFrame = 0; animationTimeInMS_ = 0; }
        }
        public AnimationController(Animation animation) : this(null, animation) { }
        public AnimationController(GraphicsObject go,Animation animation)
        {
            animation_ = animation;
            GraphicsObject = go;
        }
        public override void Update(TimeSpan timeElapsed)
        {
            animationTimeInMS_ += (float)timeElapsed.TotalMilliseconds;
            // At most one frame advances per call, and the remainder carries over; e.g. 250 ms per
            // frame and a 600 ms update advance one frame and keep 350 ms.
            if (animationTimeInMS_ >= animation_.TimePerFrameMS)
            {
                animationTimeInMS_ -= animation_.TimePerFrameMS;
                CurrentFrame++;
                if (CurrentFrame >= animation_.NumOfFrame)
                {
                    if (animation_.IsLooping)
                        CurrentFrame = 0;
                    else
                    {
                        CurrentFrame = animation_.NumOfFrame - 1;//stuck at last frame
                        IsCompleted = true;
                    }
                }
            }
            // CurrentFrame is relative, so StartFrame offsets it into the set's frame list.
            GraphicsObject.Texcoord = animation_.AnimationSet[animation_.StartFrame + CurrentFrame];
        }
    }
}
