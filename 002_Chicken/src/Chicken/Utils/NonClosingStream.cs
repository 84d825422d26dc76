using System.IO;

namespace Chicken.Utils
{
    /// <summary>
    /// This is a custom MemoryStream where you must manually call ForceClose
    /// to properly dispose it. This is especially useful for streams where
    /// buffers do not get copied after inner readers or writers get disposed.
    /// </summary>
    public class NonClosingStream : MemoryStream
    {
        /// <summary>
        /// Create a new stream with the given capacity.
        /// </summary>
        /// <param name="capacity"></param>
        public NonClosingStream(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Does not close the stream; use ForceClose instead.
        /// </summary>
        public override void Close()
        {
        }

        /// <summary>
        /// Does not dispose the stream; use ForceClose instead.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Forces a close and releases resources.
        /// </summary>
        public void ForceClose()
        {
            // Calls MemoryStream's own Dispose, bypassing the no-op override; this is the only
            // path that releases the buffer, so readers and writers that dispose the stream leave
            // it usable.
            base.Dispose(true);
        }
    }
}
