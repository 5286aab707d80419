/*
 * Deferred draw work that is queued with the graphics system and drawn later as a group.
 */
namespace TDGapiDraw
{
    public interface IGraphicsBatch
    {
        void Draw(GraphicsSystem graphics);
    }
}
