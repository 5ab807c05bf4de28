/*
 * Takes a drag and an offset and returns the offset to use.
 */
namespace JaltaRen.Utils
{
    public interface IRigidbodyDragLimitOffsetFromCenterOfMass2D
    {
        UnityEngine.Vector2 LimitOffsetFromCenterOfMass(RigidbodyDrag2D drag, UnityEngine.Vector2 offset);
    }
}
