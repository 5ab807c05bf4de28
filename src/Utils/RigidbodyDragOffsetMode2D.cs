namespace JaltaRen.Utils
{
    // Where the drag pulls: the grabbed point (Touch) or the transform's origin (Center).
    public enum RigidbodyDragOffsetMode2D
    {
        Touch,
        Center
    }
}
