/*
 * Keeps one layer of graphics objects in a linked list and draws the visible ones, in insertion
 * order or, with SortWhenRendering, by ascending Position.Y per frame without changing the stored
 * order.
 */
namespace TDGapiDraw
{
	using System.Collections.Generic;
	using System.Linq;

	public class RenderQueue
	{
		private LinkedList<GraphicsObject> graphicsObjects_ = new LinkedList<GraphicsObject>();
		public bool SortWhenRendering;

		public void Add(GraphicsObject go)
		{
			// Each object brings its own LinkedListNode, so it can sit in only one list at a time;
			// adding it elsewhere first throws.
			graphicsObjects_.AddLast(go.LinkedListNode);
		}

		public void Remove(GraphicsObject go)
		{
			if (graphicsObjects_.Contains(go))
			{
				graphicsObjects_.Remove(go.LinkedListNode);
			}
		}

		/// <summary>
		/// Reorders the queue once by Position.Y, the order Draw uses when SortWhenRendering is set.
		/// </summary>
		public void Sort()
		{
			// ToList captures the sorted order before Clear empties the list the lazy query reads
			// from.
			var sortedGraphics = (from go in graphicsObjects_ orderby go.Position.Y select go).ToList();
			graphicsObjects_.Clear();
			foreach (GraphicsObject go in sortedGraphics)
			{
				graphicsObjects_.AddLast(go.LinkedListNode);
			}
		}

		public void Draw(GraphicsSystem graphics)
		{
			if (SortWhenRendering)
			{
				var sortedGraphics = from go in graphicsObjects_ orderby go.Position.Y select go;
				foreach (GraphicsObject go in sortedGraphics)
				{
					if (go.Visible)
					{
						go.Draw(graphics);
					}
				}
			}
			else
			{
				foreach (GraphicsObject go in graphicsObjects_)
				{
					if (go.Visible)
					{
						go.Draw(graphics);
					}
				}
			}
		}
	}
}
