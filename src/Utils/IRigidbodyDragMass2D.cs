/*
 * Supplies a mass value for a 2D rigidbody drag.
 */
namespace JaltaRen.Utils
{
    public interface IRigidbodyDragMass2D
    {
        float GetDragMass2D();
    }
}
