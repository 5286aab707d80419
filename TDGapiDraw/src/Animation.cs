/*
 * Describes a sprite sheet as a grid of equal cells, together with named frame ranges played over
 * it. AnimationSet computes a texture rectangle for each cell in row-major order. Animation stores
 * a start frame, a frame count and a per-frame time derived from a total duration. Animations are
 * created through the set, which registers each one by id.
 */
using System.Collections.Generic;
using TDMaths;

namespace TDGapiDraw
{
    public class Animation
    {
        public int StartFrame;
        public int NumOfFrame;
        public float TimePerFrameMS;
        public bool IsLooping = true;
        public AnimationSet AnimationSet;
        public Animation(AnimationSet animationSet,int startFrame,int numOfFrame,float duration)
        {
            AnimationSet = animationSet;
            StartFrame = startFrame;
            NumOfFrame = numOfFrame;
            // Example: 2 seconds over 8 frames gives (2/8)*1000 = 250 ms per frame; a zero frame
            // count gives a non-finite value rather than an exception.
            TimePerFrameMS = (duration / numOfFrame) * 1000;
        }
    }

    /// <summary>
    /// frames arranged in a grid
    /// </summary>
    public class AnimationSet
    {
        /// <summary>
        /// Each Vector4 is a cell rectangle in normalized texture coordinates, with X,Y at its
        /// minimum corner and Z,W at its maximum.
        /// </summary>
        List<Vector4> frames_;
        public int FrameCount;
        public Vector4 this[int index] { get { return frames_[index]; } }
        System.Collections.Generic.SortedList<string,Animation> animations_=new System.Collections.Generic.SortedList<string,Animation>();
        public Animation this[string index] { get { return animations_[index]; } }
        public AnimationSet(int numOfCol,int numOfRow):this(numOfCol,numOfRow,numOfCol*numOfRow)
        {
        }
        public AnimationSet(int numOfCol,int numOfRow,int frameCount)
        {
            FrameCount = frameCount;
            frames_ = new List<Vector4>(frameCount);
            float width=1.0f/numOfCol;
            float height = 1.0f / numOfRow;
            int countFrame = 0;
            for (int row = 0; row < numOfRow; row++)
            {
                for (int col = 0; col < numOfCol; col++)
                {
                    // Filling stops once frameCount cells exist, so a partial last row is allowed;
                    // e.g. 3 columns by 2 rows with frameCount 4 yields the whole first row plus
                    // the first cell of the second.
                    if (countFrame >= frameCount)
                        break;
                    countFrame++;
                    Vector4 rect;
                    // Example with 4 columns: column 1 spans X from 0.25 to 0.5.
                    rect.X = col * width;
                    rect.Y = row * height;
                    rect.Z = rect.X + width;
                    rect.W = rect.Y + height;

                    frames_.Add(rect);
                }
            }
        }
        public Animation CreateDefaultAnimation(float duration)
        {
            return CreateAnimation("default", 0, FrameCount, duration);
        }
        public Animation CreateAnimation(string id,int start,int numOfFrame,float duration)
        {
            Animation animation = new Animation(this,start, numOfFrame,duration);
            // SortedList.Add throws on a duplicate id, so CreateDefaultAnimation succeeds only
            // once per set.
            animations_.Add(id, animation);
            return animation;
        }
    }
}
