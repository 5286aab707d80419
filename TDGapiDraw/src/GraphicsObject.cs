/*
 * Base class for anything the scene manager draws. Each object registers itself with its scene
 * manager on construction and carries a linked-list node that points back to itself. Draw turns
 * the logical position into a screen rectangle by applying the camera offset, the screen scale,
 * the texture coordinates and the origin. It then hands the destination and source rectangles to
 * an overload that subclasses override to blit.
 */
using System;
using System.Collections.Generic;
using GapiDrawNet;
using TDMaths;

namespace TDGapiDraw
{
    public abstract class GraphicsObject : ICloneable
    {
        public LinkedListNode<GraphicsObject> LinkedListNode;
        public Vector2 Position;
        /// <summary>
        /// Position converted to screen pixels, without the camera offset.
        /// </summary>
        public Vector2 AbsPosition { get { return new Vector2(Position.X * GraphicsSystem.WidthScale, Position.Y * GraphicsSystem.HeightScale); } }
        public float Rotation;
        public bool Visible = true;
        /// <summary>
        /// Texture coordinates as fractions of the image, with X,Y the top-left and Z,W the
        /// bottom-right; the default covers the whole image.
        /// </summary>
        public Vector4 Texcoord = new Vector4(0, 0, 1, 1);

        public virtual int Width { get { return 0; } set { } }
        public virtual int Height { get { return 0; } set { } }
        public virtual Vector2 TextureScale { get { return GraphicsSystem.DefaultTextureScale; } }

        private int renderQueue_;
        /// <summary>
        /// A change is reported to the scene manager with the old and new queue before it is
        /// stored; setting the same value does nothing.
        /// </summary>
        public int RenderQueue { 
            get { return renderQueue_; }
            set {
                if (renderQueue_ != value)
                {
                    SceneManager.SetRenderQueue(this, renderQueue_, value);
                    renderQueue_ = value;
                }
            }
        }
        public SceneManager SceneManager; 
        public OriginEnum Origin = OriginEnum.Center;
        public float Opacity = 1f;
        public bool IsRelativeToCamera = true;
        /// <summary>
        /// When set, Draw scales the on-screen size by the screen scale divided by the texture's
        /// own scale.
        /// </summary>
        protected bool scaleSize_;
        /// <summary>
        /// Registers the object in queue 0, because renderQueue_ still holds its default here;
        /// callers move it with RenderQueue afterwards.
        /// </summary>
        public GraphicsObject(SceneManager sceneManager)
        {
            SceneManager = sceneManager;

            LinkedListNode = new LinkedListNode<GraphicsObject>(this);
            sceneManager.AddGraphicsObject(this, renderQueue_);
        }

        protected Vector2 GetRelativePositionToCamera()
        {
            Vector2 relPos = Position;
            if (IsRelativeToCamera)
            {
                relPos.X -= GraphicsSystem.CameraPosition.X;
                relPos.Y -= GraphicsSystem.CameraPosition.Y;
            }
            return relPos;
        }

        /// <summary>
        /// Example: a 64 by 64 texture at Position &lt;100,50&gt;, camera &lt;20,10&gt;, screen
        /// scale 1.5, Origin Center and scaleSize_ off. The relative position &lt;80,40&gt; scales
        /// to &lt;120,60&gt;, the size stays 64, and the centre shift gives a destination from
        /// 88,28 to 152,92. With scaleSize_ on and a texture scale of 1, the size would be 96 and
        /// the top-left 72,12.
        /// </summary>
        public virtual void Draw(GraphicsSystem graphics)
        {
            GDRect destRect = new GDRect();
            Vector2 relPos = GetRelativePositionToCamera();
            relPos.X *= GraphicsSystem.WidthScale;
            relPos.Y *= GraphicsSystem.HeightScale;
            float scaledWidth = (Texcoord.Z - Texcoord.X) * this.Width;
            float scaledHeight = (Texcoord.W - Texcoord.Y) * this.Height;
            int width, height;
            if (this.scaleSize_)
            {
                width = (int)Math.Round(scaledWidth * GraphicsSystem.WidthScale / this.TextureScale.X);
                height = (int)Math.Round(scaledHeight * GraphicsSystem.HeightScale / this.TextureScale.Y);
            }
            else
            {
                width = (int)Math.Round(scaledWidth);
                height = (int)Math.Round(scaledHeight);
            }
            // For TopLeft and any other origin, the position stays the top-left corner.
            switch (Origin)
            {
                case OriginEnum.Center:
                    relPos.X -= width / 2f;
                    relPos.Y -= height / 2f;
                    break;
                case OriginEnum.BottomCenter:
                    relPos.X -= width / 2f;
                    relPos.Y -= height;
                    break;
                default:
                    break;
            }
            // The source rectangle is in the texture's own pixels. If it rounds to zero or
            // negative size, for example when Z is not greater than X, nothing is drawn.
            GDRect srcRect = new GDRect();
            srcRect.Left = (int)Math.Round(this.Texcoord.X * this.Width);
            srcRect.Top = (int)Math.Round(this.Texcoord.Y * this.Height);
            srcRect.Width = (int)Math.Round((this.Texcoord.Z - this.Texcoord.X) * this.Width);
            srcRect.Height = (int)Math.Round((this.Texcoord.W - this.Texcoord.Y) * this.Height);
            if (srcRect.Height <= 0 || srcRect.Width <= 0)
                return;
            destRect.Left = (int)Math.Round(relPos.X);
            destRect.Top = (int)Math.Round(relPos.Y);
            destRect.Right = destRect.Left + width;
            destRect.Bottom = destRect.Top + height;
            Draw(graphics, ref destRect, ref srcRect);
        }

        /// <summary>
        /// Empty here; subclasses that blit override it.
        /// </summary>
        public virtual void Draw(GraphicsSystem graphics, ref GDRect destRect, ref GDRect srcRect)
        {
        }

        public void RemoveFromScene()
        {
            SceneManager.RemoveGraphicsObject(this);
        }

        /// <summary>
        /// A memberwise copy would share the original's list node, so the clone gets its own node
        /// and is registered in the same render queue. All other fields are shallow copies.
        /// </summary>
        public virtual object Clone()
        {
            var obj = (GraphicsObject)base.MemberwiseClone();
            obj.LinkedListNode = new LinkedListNode<GraphicsObject>(obj);
            SceneManager.AddGraphicsObject(obj, obj.renderQueue_);
            return obj;
        }
    }
}
