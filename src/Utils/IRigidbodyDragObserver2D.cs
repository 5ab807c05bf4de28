/*
 * Callbacks for each stage of a 2D rigidbody drag: began, moved, ended and cancelled.
 */
namespace JaltaRen.Utils
{
    public interface IRigidbodyDragObserver2D
    {
        void OnDragBegan2D(RigidbodyDrag2D drag);
        void OnDragMoved2D(RigidbodyDrag2D drag);
        void OnDragEnded2D(RigidbodyDrag2D drag);
        void OnDragCancelled2D(RigidbodyDrag2D drag);
    }
}
