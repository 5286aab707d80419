/*
 * Fades a graphics object's opacity at a fixed rate, and keeps a registry of named effect
 * templates that are cloned, positioned and handed to a scene manager when played. A template's
 * graphics object is taken off the scene when it is registered, and each play clones both the
 * effect and its object, so the template itself is never shown or advanced. Update must be called
 * periodically to drop completed effects from the playing list and remove their objects from the
 * scene. Clear stops everything still playing.
 */
using System;
using System.Collections.Generic;

namespace TDGapiDraw
{
    public class AlphaEffect : Animatable
    {
        /// <summary>
        /// Opacity change per second; negative values fade out, and the result is clamped to the
        /// range 0 to 1.
        /// </summary>
        public float Speed;//per second
        /// <summary>
        /// Zero or any negative value, including the default -1, means the effect never completes
        /// on its own.
        /// </summary>
        public float TimeToLive = -1;        //seconds
        public AlphaEffect(GraphicsObject go)
        {
            graphicsObject_ = go;
        }
        public override void Update(TimeSpan timeElapsed)
        {
            if (IsCompleted)
                return;
            float timeElapsedInSecond = (float)timeElapsed.TotalSeconds;

            // Example: Speed -2 and a 0.1 s frame lower opacity by 0.2 before clamping.
            graphicsObject_.Opacity += Speed * timeElapsedInSecond;
            if (graphicsObject_.Opacity < 0)
                graphicsObject_.Opacity = 0;
            if (graphicsObject_.Opacity > 1)
                graphicsObject_.Opacity = 1;
            if (TimeToLive > 0)
            {
                // Countdown; e.g. 0.5 s to live with 0.3 s frames completes on the second update.
                TimeToLive -= timeElapsedInSecond;
                if (TimeToLive <= 0)
                    IsCompleted = true;
            }
        }
    }

    public class AnimatedEffectManager
    {
        SceneManager sceneManager_;
        /// <summary>
        /// Templates keyed by id; SortedList.Add throws on a duplicate id.
        /// </summary>
        System.Collections.Generic.SortedList<string,AnimatedEffect> effects_=new System.Collections.Generic.SortedList<string,AnimatedEffect>();
        System.Collections.Generic.LinkedList<AnimatedEffect> playingEffects_=new System.Collections.Generic.LinkedList<AnimatedEffect>();
        public AnimatedEffectManager(SceneManager sceneManager) { sceneManager_ = sceneManager; }
        public AnimatedEffect CreateEffect(string id, GraphicsObject go, int renderQueue)
        {
            AnimatedEffect effect = new AnimatedEffect(go);
            effect.GraphicsObject = go;
            effect.GraphicsObject.RenderQueue = renderQueue;
            // The template's object leaves the scene, so only the clones played from it appear.
            go.RemoveFromScene();
            effects_.Add(id, effect);
            return effect;
        }
        public void PlayEffect(AnimatedEffect effect, int x, int y)
        {
            effect.GraphicsObject.Position = new TDMaths.Vector2(x, y);
            // Registers with the graphics object's own scene manager rather than the one given to
            // this manager.
            effect.GraphicsObject.SceneManager.AddAnimatable(effect);
            playingEffects_.AddLast(effect);
        }
        public AnimatedEffect PlayEffect(string id, int x, int y)
        {
            // The indexer throws KeyNotFoundException for an unknown id.
            AnimatedEffect effect = effects_[id];
            // Animatable.Clone clears the graphics object, so a cloned object is assigned next;
            // AnimatedEffect's setter passes it to every child.
            AnimatedEffect animatedEffect = (AnimatedEffect)effect.Clone();
            animatedEffect.GraphicsObject=(GraphicsObject)effect.GraphicsObject.Clone();
            PlayEffect(animatedEffect, x, y);
            return animatedEffect;
        }
        public void Update()
        {
            System.Collections.Generic.LinkedListNode<AnimatedEffect> node = playingEffects_.First;
            while (node!=null)
            {
                System.Collections.Generic.LinkedListNode<AnimatedEffect> current = node;
                // Next is read before Remove, so the walk continues after the current node is
                // unlinked.
                node = node.Next;
                if (current.Value.IsCompleted)
                {
                    GraphicsObject go = current.Value.GraphicsObject;
                    go.RemoveFromScene();
                    current.Value.GraphicsObject = null;
                    playingEffects_.Remove(current);
                }
            }
        }
        public void Clear()
        {
            foreach (AnimatedEffect effect in playingEffects_)
            {
                if (effect.GraphicsObject != null)
                {
                    GraphicsObject go=effect.GraphicsObject;
                    // Effects that have not completed are taken out of the scene manager's
                    // animatables; completed ones are not passed to RemoveAnimatable.
                    if (!effect.IsCompleted)
                    {
                        go.SceneManager.RemoveAnimatable(effect);
                    }
                    go.RemoveFromScene();
                    effect.GraphicsObject = null;
                }
            }
            playingEffects_.Clear();
        }
    }
}
