/*
 * Builds a rectangular UI node that sits in a tree: it stores its position relative to Parent and
 * gets its absolute position by adding the parents' positions. Pointer events arrive in absolute
 * coordinates and are offered to the most recently added enabled child that contains the point,
 * which handles them recursively. Only when no child takes an event does the element raise its own
 * handler. Draw visits children in insertion order, so later children paint over earlier ones,
 * which matches the reverse order of the hit tests. Adding and removing children drives their Init
 * and Terminate.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TDMaths;

namespace PrivoRio
{
    public class UIElement
    {
        protected Vector2 position_;
        protected float width_;
        protected float height_;
        private string id_;
        public Vector2 VisualOffset;
        protected int zOrder_;
        /// <summary>
        /// A disabled child is skipped during routing, so events fall through to siblings behind it
        /// or to this element.
        /// </summary>
        public bool IsEnable = true;
        private bool isVisible_ = true;

        /// <summary>
        /// These handlers are raised only when no enabled child contains the point, so they fire on
        /// the deepest element under the pointer.
        /// </summary>
        public MouseEventHandler MouseMove;

        public MouseEventHandler MouseUp;

        public MouseEventHandler MouseDown;

        public MouseEventHandler DoubleClick;

        public MouseEventHandler MouseEnter;

        public MouseEventHandler MouseLeave;

        /// <summary>
        /// Ordered by insertion; the last-added child is hit-tested first and drawn last.
        /// </summary>
        private List<UIElement> children_ = new List<UIElement>();
        public UIElement Parent;

        public UIElement(float width, float height)
        {
            width_ = width;
            height_ = height;
        }

        public virtual Vector2 Position
        {
            get
            {
                return position_;
            }

            set
            {
                position_ = value;
            }
        }

        /// <summary>
        /// Recursively sums the positions up the chain: a parent at (10,20) with a child at (5,5)
        /// gives (15,25). The setter reverses this so the element lands at the given absolute
        /// point.
        /// </summary>
        public Vector2 AbsPosition
        {
            get
            {
                Vector2 relpos = position_;

                if (Parent != null)
                {
                    relpos += Parent.AbsPosition;
                }

                return relpos;
            }

            set
            {
                if (Parent != null)
                {
                    Position = value - Parent.AbsPosition;
                }
                else
                {
                    Position = value;
                }
            }
        }

        public virtual float Width
        {
            get
            {
                return width_;
            }

            set
            {
                width_ = value;
            }
        }

        public virtual float Height
        {
            get
            {
                return height_;
            }

            set
            {
                height_ = value;
            }
        }

        /// <summary>
        /// Uses the virtual Width and Height, so overridden sizes are respected in both directions.
        /// </summary>
        public virtual Vector2 AbsCenter
        {
            get
            {
                return AbsPosition + new Vector2(Width / 2, Height / 2);
            }

            set
            {
                AbsPosition = value - new Vector2(Width / 2, Height / 2);
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                return isVisible_;
            }

            set
            {
                isVisible_ = value;
            }
        }

        public virtual string ID
        {
            get
            {
                return id_;
            }

            set
            {
                id_ = value;
            }
        }

        public virtual int ZOrder
        {
            get
            {
                return zOrder_;
            }

            set
            {
                zOrder_ = value;
            }
        }

        public virtual void Init()
        {
        }

        public virtual void Terminate()
        {
        }

        /// <summary>
        /// Parent is set before Init, so Init can already use AbsPosition. There is no duplicate
        /// check, so adding the same element twice lists it twice.
        /// </summary>
        public void AddChild(UIElement element)
        {
            children_.Add(element);
            element.Parent = this;
            element.Init();
        }

        /// <summary>
        /// Parent is cleared before Terminate runs, and only direct children are visited here.
        /// </summary>
        public void RemoveAllChildren()
        {
            foreach (UIElement element in children_)
            {
                element.Parent = null;
                element.Terminate();
            }

            children_.Clear();
        }

        /// <summary>
        /// Edges are inclusive and coordinates absolute: at (15,25) with size 10x10 it accepts x
        /// from 15 to 25 and y from 25 to 35.
        /// </summary>
        public bool Contains(float x, float y)
        {
            Vector2 topLeft = AbsPosition;
            float bottomRightX = topLeft.X + Width;
            float bottomRightY = topLeft.Y + Height;

            return x >= topLeft.X && x <= bottomRightX &&
              y >= topLeft.Y && y <= bottomRightY;
        }

        public virtual void Draw()
        {
            foreach (UIElement child in children_)
            {
                child.Draw();
            }
        }

        public void OnMouseMove(MouseEventArgs e)
        {
            bool handled = false;

            // Searches from the last child back and stops at the first match, so at most one child
            // per level receives the event; coordinates are passed on unchanged because every
            // level tests in absolute terms.
            for (int i = children_.Count - 1; i >= 0; --i)
            {
                if (children_[i].IsEnable)
                {
                    if (children_[i].Contains(e.X, e.Y))
                    {
                        children_[i].OnMouseMove(e);
                        handled = true;
                        break;
                    }
                }
            }

            if (!handled)
            {
                if (MouseMove != null)
                {
                    MouseMove(this, e);
                }
            }
        }

        public void OnMouseUp(MouseEventArgs e)
        {
            bool handled = false;

            for (int i = children_.Count - 1; i >= 0; --i)
            {
                if (children_[i].IsEnable)
                {
                    if (children_[i].Contains(e.X, e.Y))
                    {
                        children_[i].OnMouseUp(e);
                        handled = true;
                        break;
                    }
                }
            }

            if (!handled)
            {
                if (MouseUp != null)
                {
                    MouseUp(this, e);
                }
            }
        }

        public void OnMouseDown(MouseEventArgs e)
        {
            bool handled = false;

            for (int i = children_.Count - 1; i >= 0; --i)
            {
                if (children_[i].IsEnable)
                {
                    if (children_[i].Contains(e.X, e.Y))
                    {
                        children_[i].OnMouseDown(e);
                        handled = true;
                        break;
                    }
                }
            }

            if (!handled)
            {
                if (MouseDown != null)
                {
                    MouseDown(this, e);
                }
            }
        }

        public void OnDoubleClick(MouseEventArgs e)
        {
            bool handled = false;

            for (int i = children_.Count - 1; i >= 0; --i)
            {
                if (children_[i].IsEnable)
                {
                    if (children_[i].Contains(e.X, e.Y))
                    {
                        children_[i].OnDoubleClick(e);
                        handled = true;
                        break;
                    }
                }
            }

            if (!handled)
            {
                if (DoubleClick != null)
                {
                    DoubleClick(this, e);
                }
            }
        }

        public void OnMouseEnter(MouseEventArgs e)
        {
            // Enter and leave are not routed to children; they only raise this element's own
            // handler.
            if (MouseEnter != null)
            {
                MouseEnter(this, e);
            }
        }

        public void OnMouseLeave(MouseEventArgs e)
        {
            if (MouseLeave != null)
            {
                MouseLeave(this, e);
            }
        }
    }
}
