/*
 * Draws textured objects by queuing alpha blits into one shared batch instead of blitting each
 * object separately. Each Draw queues a blit carrying the object's opacity. The first blit queued
 * after a flush registers the batch with the graphics system. The batch's Draw then submits every
 * queued blit to the back buffer in one call and resets for the next frame.
 */
using System.Collections.Generic;
using GapiDrawNet;

namespace TDGapiDraw
{
    public class FastAlphaImageObject : TextureObject
    {
        /// <summary>
        /// Static, so every instance shares one queue.
        /// </summary>
        static FastAlphaImageObjectBatch batch_ = new FastAlphaImageObjectBatch();
        public class FastAlphaImageObjectBatch : IGraphicsBatch
        {
            bool addedToBatch_;
            List<AlphaBltBatch> batches_ = new List<AlphaBltBatch>();
            public void Add(GraphicsSystem graphics, GDRect destRect, GapiRgbaSurface surface, GDRect srcRect, AlphaBltOptions flag, ref AlphaBltFX fx)
            {
                // The flag keeps the batch registered only once until its Draw resets it.
                if (!addedToBatch_)
                {
                    addedToBatch_ = true;
                    graphics.AddToBatch(this);
                }
                batches_.Add(new AlphaBltBatch(destRect, surface, srcRect, flag, ref fx));
            }
            public void Draw(GraphicsSystem graphics)
            {
                GraphicsSystem.BackBuffer.DrawAlphaBltBatch(batches_.ToArray());
                addedToBatch_ = false;
                batches_.Clear();
            }
        }
        AlphaBltFX fx_ = new AlphaBltFX();
        public FastAlphaImageObject(SceneManager sceneManager, Texture texture)
            : base(sceneManager, texture)
        {
            scaleSize_ = true;
        }
        public override void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
        {
            // Opacity 1.0 maps to 255 and turns off global alpha; e.g. 0.5 becomes 127 after
            // truncation.
            int opacity = (int)(this.Opacity * 255);
            fx_.Opacity = (uint)opacity;
            batch_.Add(graphics, destRect, Texture.AlphaSurface, srcRect, opacity == 255 ? AlphaBltOptions.NONE : AlphaBltOptions.GLOBAL_ALPHA, ref fx_);
        }
    }
}
