/*
 * Keeps game objects in insertion order, calling Init on add and Terminate on removal or shutdown.
 * A press captures every object whose IsWithin accepts the point, unlike UIElement, which picks
 * one. Captured objects then receive moves and the release, and the release clears the capture.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace PrivoRio
{
	public class GameObjectManagerBase
	{
		private List<GameObjectBase> gameObjects_ = new List<GameObjectBase>();

		public void Add(GameObjectBase gameObject)
		{
			gameObject.Init();
			gameObjects_.Add(gameObject);
		}

		public void Remove(GameObjectBase gameObject)
		{
			gameObject.Terminate();
			// Must not be called while a loop here is enumerating the list, such as from an
			// object's Update; List enumeration throws InvalidOperationException after the list is
			// modified.
			gameObjects_.Remove(gameObject);
		}

		public void Terminate()
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				obj.Terminate();
			}
			gameObjects_.Clear();
		}

		public void Update()
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				obj.Update();
			}
		}

		public void Draw()
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				obj.Draw();
			}
		}

		public void OnMouseMove(MouseEventArgs e)
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				if (obj.IsMouseDown)
				{
					obj.OnMouseMove(e);
				}
			}
		}

		public void OnMouseUp(MouseEventArgs e)
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				if (obj.IsMouseDown)
				{
					obj.IsMouseDown = false;
					obj.OnMouseUp(e);
				}
			}
		}

		public void OnMouseDown(MouseEventArgs e)
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
				// Overlapping objects are all captured, and each receives OnMouseDown.
				if (obj.IsWithin(e.X, e.Y))
				{
					obj.IsMouseDown = true;
					obj.OnMouseDown(e);
				}
			}
		}

		public void OnMouseDoubleClick(MouseEventArgs e)
		{
			foreach (GameObjectBase obj in gameObjects_)
			{
        // Needs a preceding OnMouseDown to set IsMouseDown, and the object must still contain the
        // point.
        if(obj.IsMouseDown && obj.IsWithin(e.X, e.Y))
        {
          obj.OnMouseDoubleClick(e);
        }
			}
		}
	}
}
