/*
 * Anchor choices for placing graphics objects, such as the Center used for the error image.
 */
using TDMaths;

namespace TDGapiDraw
{
    public enum OriginEnum { TopLeft,Center,BottomCenter};
}
