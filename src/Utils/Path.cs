namespace JaltaRen.Utils
{
    /// <summary>
    /// Cubic Bezier path
    /// </summary>
    public class Path : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        public UnityEngine.Transform StartPoint;    // Start point
        [UnityEngine.SerializeField]
        public UnityEngine.Transform StartControl;  // Start control point
        [UnityEngine.SerializeField]
        public UnityEngine.Transform EndPoint;      // End point
        [UnityEngine.SerializeField]
        public UnityEngine.Transform EndControl;    // End control point
        
        /// <summary>
        /// Points on the path (x is 0 - 1)
        /// </summary>
        /// <returns>Point on the path (x)</returns>
        public UnityEngine.Vector2 PathPoint(float ix)
        {
            // Bernstein form of the cubic. ix 0 gives StartPoint and ix 1 gives EndPoint. World
            // positions are converted to Vector2, so z is dropped.
            UnityEngine.Vector2 p0 = UnityEngine.Mathf.Pow((1f - ix), 3f) * StartPoint.position;
            UnityEngine.Vector2 p1 = 3f * UnityEngine.Mathf.Pow((1f - ix), 2f) * ix * StartControl.position;
            UnityEngine.Vector2 p2 = 3f * (1f - ix) * UnityEngine.Mathf.Pow(ix, 2f) * EndControl.position;
            UnityEngine.Vector2 p3 = UnityEngine.Mathf.Pow(ix, 3f) * EndPoint.position;
            
            return (p0 + p1 + p2 + p3);
        }
        
        /// <summary>
        /// Calculate length of the path
        /// </summary>
        /// <returns>Path length</returns>
        public float PathLength()
        {
            float length = 0.0f;
            // The length is the sum of 120 straight chords, which is never longer than the true
            // curve. step is a float so j / step divides as floats; integer division would give 0
            // until the last step.
            float step = 120f;

            var lastPoint = PathPoint(0f);
            for (int j = 1; j <= step; j++)
            {
                UnityEngine.Vector2 point = PathPoint(j / step);
                length += UnityEngine.Vector2.Distance(lastPoint, point);
                lastPoint = point;
            }

            return length;
        }
    }
}
