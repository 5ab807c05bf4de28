/*
 * Takes a drag and a touch position and returns the position to use.
 */
namespace JaltaRen.Utils
{
    public interface IRigidbodyDragLimitTouchPosition2D
    {
        UnityEngine.Vector3 LimitTouchPosition(RigidbodyDrag2D drag, UnityEngine.Vector3 position);
    }
}
