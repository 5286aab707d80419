/*
 * Base for objects held by GameObjectManagerBase. The default IsWithin returns false, so an object
 * receives no presses until it overrides the hit test.
 */
namespace PrivoRio
{
	public class GameObjectBase
	{
		/// <summary>
		/// Press capture flag, set and cleared by GameObjectManagerBase.
		/// </summary>
		public bool IsMouseDown;

		public virtual void Init()
		{
		}

		public virtual void Terminate()
		{
		}

		public virtual void Update()
		{
		}

		public virtual void Draw()
		{
		}

    public virtual bool IsWithin(int x, int y)
    {
      return false;
    }

		public virtual void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
		}

		public virtual void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
		}

		public virtual void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
		}

		public virtual void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
		{
		}
	}
}
