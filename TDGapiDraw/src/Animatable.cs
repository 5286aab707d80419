/*
 * Base for anything updated over time against a graphics object; subclasses implement Update and
 * set IsCompleted when done. Each instance owns a LinkedListNode that points at itself. Clone
 * gives the copy its own node and no graphics object, so the caller must assign one.
 */
using System;
using System.Collections.Generic;
using TDMaths;

namespace TDGapiDraw
{
    public abstract class Animatable:ICloneable
    {
        protected GraphicsObject graphicsObject_;
        virtual public GraphicsObject GraphicsObject
        {
            get { return graphicsObject_; }
            set { graphicsObject_ = value; }
        }
        public bool Enabled = true;
        public bool IsCompleted = false;
        public System.Collections.Generic.LinkedListNode<Animatable> LinkedListNode;
        public Animatable() 
        {
            LinkedListNode = new System.Collections.Generic.LinkedListNode<Animatable>(this);
        }
        public virtual void Init() { }
        public virtual void Terminate() { }
        public abstract void Update(TimeSpan timeElapsed);
        public virtual object Clone()
        {
            // MemberwiseClone copies the node and object references; both are replaced below so
            // the clone shares neither with the original.
            Animatable clone=(Animatable)this.MemberwiseClone();
            clone.graphicsObject_ = null;
            clone.LinkedListNode = new System.Collections.Generic.LinkedListNode<Animatable>(clone);
            return clone;
        }
        
    }
}
