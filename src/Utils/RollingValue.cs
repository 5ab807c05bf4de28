namespace JaltaRen.Utils
{
    /// <summary>
    /// Track a rolling average buffer
    /// </summary>
    public class RollingValue<T>
    {
        /// <summary>
        /// Keeps the last Size values in insertion order. No averaging is done here.
        /// </summary>
        [System.NonSerialized]
        protected int                   m_Size;     // Buffer size
        [System.NonSerialized]
        protected System.Collections.Generic.List<T>
                                        m_Values;   // Value buffer
        
        public RollingValue(int size = 1)
        {
            // Sizes below 1 become 1, so the latest value is always kept.
            Size = UnityEngine.Mathf.Max(size, 1);
        }
        
        /// <summary>
        /// Buffer size
        /// </summary>
        public int Size
        {
            protected set
            {
                m_Size = value;
            }
            get
            {
                return m_Size;
            }
        }
        
        /// <summary>
        /// Buffered values
        /// </summary>
        public System.Collections.Generic.List<T> Values
        {
            protected set
            {
                m_Values = value;
            }
            get
            {
                // Created on first access with capacity Size.
                m_Values = m_Values ?? new System.Collections.Generic.List<T>(Size);
                return m_Values;
            }
        }
        
        /// <summary>
        /// Add a value to the rolling buffer
        /// </summary>
        /// <param name="value">Value to add</param>
        public void Add(T value)
        {
            var values = Values;
            values.Add(value);
            
            // Oldest values are dropped from the front. Size 3 holding 1, 2, 3, then Add(4), gives
            // 2, 3, 4.
            if (values.Count > Size)
            {
                values.RemoveRange(0, (values.Count - Size));
            }
            
            Values = values;
        }
        
        /// <summary>
        /// Clear the buffer
        /// </summary>
        public void Clear()
        {
            // Dropping the list means the next access creates an empty one. A list obtained
            // earlier keeps its old values.
            Values = null;
        }
    }
}
