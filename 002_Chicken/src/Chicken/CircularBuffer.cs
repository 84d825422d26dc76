namespace Chicken
{
    /// <summary>
    /// Simple circular buffer.
    /// </summary>
    internal class CircularBuffer<T>
    {
        private T[] _buffer;
        public int Capacity
        {
            get
            {
                return _buffer.Length;
            }
        }

        ///// <summary>
        ///// Points to the current start of buffer.
        ///// </summary>
        private int _startIndex;

        ///// <summary>
        ///// Points to the first free buffer index, which is where we should add the next element.
        ///// </summary>
        private int _firstFreeIndex;

        public CircularBuffer(int capacity)
        {
            // Capacity must be at least 1; Add and IndexInBuffer divide by it.
            _buffer = new T[capacity];

            _startIndex = 0;
            _firstFreeIndex = 0;
        }

        /// <summary>
        /// Adds a new element to the buffer.
        /// </summary>
        public void Add(T val)
        {
            // With capacity 3, the fourth Add writes into the slot of the first element.
            _buffer[_firstFreeIndex] = val;

            // shift forward
            _firstFreeIndex = (_firstFreeIndex + 1) % Capacity;

            // if we advanced into the start index, the buffer is full, and we must advance the startIndex as well.
            if (_firstFreeIndex == _startIndex)
            {
                _startIndex++;
            }
        }

        private int IndexInBuffer(int index)
        {
            index = index % Capacity;

            // The second modulo handles negatives, because C# % keeps the sign of the dividend.
            // With capacity 5: -1 gives -1 then 4; 7 gives 2.
            return (index + Capacity) % Capacity;
        }

        /// <summary>
        /// Accesses a particular buffer item.
        /// </summary>
        /// <param name="index">Index within the buffer.</param>
        /// <returns>Item from the buffer.</returns>
        public T this[int index]
        {
            get
            {
                return _buffer[IndexInBuffer(index)];
            }

            set
            {
                _buffer[IndexInBuffer(index)] = value;
            }
        }
        
        public void Clear()
        {
            _firstFreeIndex = 0;
            _startIndex = 0;
        }
    }
}
