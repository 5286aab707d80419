/*
 * Queues blits of a texture region onto the back buffer. The surface is the mirrored one when
 * flipped, and the options come from the texture's colour key and the object's opacity. Every
 * instance shares one static batch. The first Add in a frame registers that batch with the
 * graphics system, and later adds only append. The batch's Draw submits all queued blits in one
 * call and resets, so the next frame registers it again.
 */
using System.Collections.Generic;
using GapiDrawNet;

namespace TDGapiDraw
{
	public class FastBitmapObject : TextureObject
	{
        #region Fields (2) 

        /// <summary>
        /// Static, so draws from every FastBitmapObject in a frame collect in this single batch.
        /// </summary>
        private static FastBitmapObjectBatch batch_ =
            new FastBitmapObjectBatch();
        private BltFastOptions option_;

        #endregion Fields 

        #region Constructors (2) 

        public FastBitmapObject(SceneManager sceneManager, Texture texture)
            : this(sceneManager,texture, null) { }

        public FastBitmapObject(SceneManager sceneManager, Texture texture, Texture flippedTexture)
            : base(sceneManager, texture) 
        {
            flippedTexture_ = flippedTexture;
        }

        #endregion Constructors 

        #region Properties (1) 


        // Properties

        public bool IsFlipped = false;

        #endregion Properties 

        #region Methods (1) 


        public override void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
        {
            // Zero or negative opacity queues nothing.
            if (Opacity > 0)
            {
                option_ = 0;
                if (Texture.HasColorKey)
                    option_ = BltFastOptions.BlindLtOpKeySrc;
                if (Opacity < 1)
                {

                    option_ |= BltFastOptions.BlindOpOpacity;

                    // For example, Opacity 0.5 gives (int)127.5 = 127.
                    int opacity = (int)(Opacity * 255);
                    bltFastEffect_.Opacity = (uint)opacity;
                }
                // When IsFlipped is set, the blit reads flippedTexture_, which the two-argument
                // constructor sets to null.
                batch_.Add(graphics,
                    destRect.Left, destRect.Top,
                    (IsFlipped) ? flippedTexture_.Surface : Texture.Surface,
                    srcRect, option_, ref bltFastEffect_);
            }
        }

        #endregion Methods 
        #region Fields  
        GapiDrawNet.BltFastFX bltFastEffect_ = new BltFastFX();
        private Texture flippedTexture_;

        #endregion  
        #region Nested Classes (1) 

        public class FastBitmapObjectBatch : IGraphicsBatch
        {
            #region Fields (2) 

            private bool addedToBatch_ = false;
            private List<BltFastBatch> batches_ = new List<BltFastBatch>();

            #endregion Fields 

            #region Methods (2) 

        // Public Methods (2) 

            public  void Add(GraphicsSystem graphics, int x, int y,
                GapiSurface surface, GDRect srcRect, BltFastOptions flag, ref BltFastFX fx)
            {
                // Registers the batch with graphics only once until Draw clears the flag, so it is
                // drawn once per frame.
                if (!addedToBatch_)
                {
                    addedToBatch_ = true;
                    graphics.AddToBatch(this);
                }

                batches_.Add(new BltFastBatch(x, y, surface, srcRect, flag, ref fx));
            }

            public void Draw(GraphicsSystem graphics)
            {
                // Uses the static back buffer rather than the graphics argument.
                GraphicsSystem.BackBuffer.DrawBltFastBatch(batches_.ToArray());
                addedToBatch_ = false;
                batches_.Clear();
            }

            #endregion Methods 
        }

        #endregion Nested Classes 
	}
}
