namespace JaltaRen.Utils
{
    /// <summary>
    /// Where the drag pulls: the grabbed point (Touch) or the transform's origin (Center).
    /// </summary>
    public enum RigidbodyDragOffsetMode2D
    {
        Touch,
        Center
    }
}
