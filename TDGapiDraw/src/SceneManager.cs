namespace TDGapiDraw
{
	using System;
	using System.Collections.Generic;

    /// <summary>
    /// Responsible for updating the scene in real-time. The scene gets rendered every frame.
    /// </summary>
    public class SceneManager
    {
        private LinkedList<Animatable> animatables_ = new LinkedList<Animatable>();
        private List<RenderQueue> renderQueues_;

        /// <summary>
        /// Gets the number of renderqueues in the scene.
        /// </summary>
        public int RenderQueueCount
        {
            get { return renderQueues_.Count; }
        }

        /// <summary>
        /// Gets a renderqueue by its index. RenderQueues are zero-based.
        /// </summary>
        public RenderQueue this[int index]
        {
            get { return renderQueues_[index]; }
        }

        /// <summary>
        /// Insert new RenderQueues upon construction of an SceneManager instance.
        /// </summary>
        /// <param name="renderQueueCount">Number of renderqueues in the scene.</param>
        public SceneManager(int renderQueueCount)
        {
            renderQueues_ = new List<RenderQueue>(renderQueueCount);
            for (int i = 0; i < renderQueueCount; i++)
            {
                renderQueues_.Add(new RenderQueue());
            }
        }

        /// <summary>
        /// Adds a GraphicsObject instance to a specified renderqueue.
        /// </summary>
        /// <param name="go">GraphicsObject to be added.</param>
        /// <param name="renderQueueIndex">Zero-based index of the RenderQueue</param>
        public void AddGraphicsObject(GraphicsObject go, int renderQueueIndex)
        {
            renderQueues_[renderQueueIndex].Add(go);
            go.SceneManager = this;
        }

        public void SetRenderQueue(GraphicsObject go, int oldRenderQueueIndex, int newRenderQueueIndex)
        {
            renderQueues_[oldRenderQueueIndex].Remove(go);
            AddGraphicsObject(go, newRenderQueueIndex);
        }

        /// <summary>
        /// Removes a GraphicsObject instance from the renderqueue the GraphicsObject is in.
        /// </summary>
        /// <param name="go">GraphicsObject to be removed from the renderqueue.</param>
        public void RemoveGraphicsObject(GraphicsObject go)
        {
            renderQueues_[go.RenderQueue].Remove(go);
        }

        /// <summary>
        /// Updates all animatables in the LinkedList
        /// </summary>
        /// <param name="timeElapsed">Amount of time passed since last update cal.</param>
        public void Update(TimeSpan timeElapsed)
        {
            LinkedListNode<Animatable> node = animatables_.First;
            LinkedListNode<Animatable> current;
            while (node != null)
            {
                current = node;
                node = node.Next;
                if (current.Value.Enabled)
                {
                    current.Value.Update(timeElapsed);
                }
                if (current.Value.IsCompleted)
                {
                    animatables_.Remove(current);
                }
            }
        }

        /// <summary>
        /// Adds a new animatable to the animatable LinkedList.
        /// </summary>
        /// <param name="animatable">Animatable to add.</param>
        public void AddAnimatable(Animatable animatable)
        {
            animatables_.AddLast(animatable.LinkedListNode);
        }

        public void ClearAnimatables()
        {
            animatables_.Clear();
        }

        /// <summary>
        /// Removes an animatable from the animatable LinkedList.
        /// </summary>
        /// <param name="animatable">Animatable to remove.</param>
        public void RemoveAnimatable(Animatable animatable)
        {
            animatables_.Remove(animatable.LinkedListNode);
        }

        /// <summary>
        /// Starts an animatable with an Animation on a GraphicsObject.
        /// </summary>
        /// <param name="go">GraphicsObject to be animated.</param>
        /// <param name="animation">Animation to perform on GraphicsObject.</param>
        /// <returns>The AnimationController instance created.</returns>
        public AnimationController StartAnimation(GraphicsObject go, Animation animation)
        {
            AnimationController controller = new AnimationController(go, animation);
            AddAnimatable(controller);
            return controller;
        }

        public void SortRenderQueue(int renderQueueIndex)
        {
            renderQueues_[renderQueueIndex].Sort();
        }
    }
}
