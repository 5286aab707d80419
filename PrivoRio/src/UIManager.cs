/*
 * Holds an ordered list of UI elements, draws them in list order and hit-tests mouse events from
 * the last element back, so later-added elements sit on top. It tracks the element under the
 * pointer to send leave and enter notifications, and it treats two mouse-downs on the same element
 * within 500 ms as a double click.
 */
using System;
using TDMaths;
using TDMaths.Math.Primitive3D;
using System.Windows.Forms;
using System.Collections.Generic;

namespace PrivoRio
{
	public class UIManager
	{
        private List<UIElement> elements_ = new List<UIElement>();
        /// <summary>
        /// Element last entered by the pointer; null when the pointer is over no enabled element.
        /// </summary>
        private UIElement focusedElement_;

		/// <summary>
		/// Environment.TickCount, in milliseconds, at the last mouse-down that hit an element.
		/// </summary>
		private int lastClickTime_;
        private UIElement lastClickElement_;

        public bool IsVisible = true;

		public virtual void Draw()
		{
			if (IsVisible)
			{
				foreach (UIElement item in elements_)
				{
					if (item.IsVisible)
					{
						item.Draw();
					}
				}
			}
		}

		public void AddElement(UIElement element)
		{
			elements_.Add(element);

			element.Init();
		}

		public void RemoveElement(UIElement element)
		{
			elements_.Remove(element);

			element.Terminate();
		}

		public void RemoveAllElements()
		{
			foreach (UIElement element in elements_)
			{
				// Each element's parent is cleared before it is terminated, and the list is
				// emptied only after the loop, since clearing it inside foreach would throw.
				element.Parent = null;
				element.Terminate();
			}
			elements_.Clear();
		}

		/// <summary>
		/// The old element gets OnMouseLeave before the new one gets OnMouseEnter; passing null
		/// only sends the leave and clears focus.
		/// </summary>
		private void HandleMouseEnter(UIElement element, MouseEventArgs e)
		{
			if (element != focusedElement_)
			{
				if (focusedElement_ != null)
				{
					focusedElement_.OnMouseLeave(e);
				}

				focusedElement_ = element;

				if (focusedElement_ != null)
				{
					focusedElement_.OnMouseEnter(e);
				}
			}
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			UIElement newFocusedElement = null;
            // Only the topmost enabled element under the pointer gets OnMouseMove; if none is hit,
            // focus is cleared.
            for ( int i = elements_.Count -1; i >= 0; --i)
            {
                UIElement element = elements_[i];
				if (element.IsEnable)
				{
					if (element.Contains(e.X, e.Y))
					{
						newFocusedElement = element;
						element.OnMouseMove(e);
						break;
					}
				}
			}

			HandleMouseEnter(newFocusedElement, e);
		}

		public void OnMouseUp(MouseEventArgs e)
		{
            // mouse up event is only sending to the first element
            for (int i = elements_.Count - 1; i >= 0; --i)
            {
                UIElement element = elements_[i];
                if (element.IsEnable)
				{
					if (element.Contains(e.X, e.Y))
					{
						element.OnMouseUp(e);
						break;
					}
				}
			}
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			UIElement newFocusedElement = null;

			for (int i = elements_.Count - 1; i >= 0; --i)
			{
				UIElement element = elements_[i];
				if (element.IsEnable)
				{
					if (element.Contains(e.X, e.Y))
					{
						newFocusedElement = element;

						newFocusedElement.OnMouseDown(e);

                        HandleMouseEnter(newFocusedElement, e);

                        int clickTime = Environment.TickCount;

						if (lastClickElement_ == newFocusedElement)
						{
							// Integer subtraction is unchecked by default, so the difference stays
							// correct when TickCount wraps past int.MaxValue.
							int timeDiff = clickTime - lastClickTime_;

							// Example: mouse-downs at 1000 and 1400 ms on the same element differ
							// by 400, which counts as a double click; a third at 1700 is compared
							// with 1400 and fires another.
							if (timeDiff < 500)
							{
                                    newFocusedElement.OnDoubleClick(e);
							}
						}
						lastClickElement_ = newFocusedElement;
						lastClickTime_ = clickTime;
						break;
					}
				}
			}

		}
	}
}
