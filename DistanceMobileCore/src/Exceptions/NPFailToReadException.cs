using System;
using System.Runtime.Serialization;

namespace DistanceMobileCore.Exceptions
{
    /// <summary>
    /// This exception can be thrown for whatever reason when trying to read data from it.
    /// </summary>
    [Serializable]
    public class NPFailToReadException : Exception
    {
        public NPFailToReadException()
        {
        }

        public NPFailToReadException(string message) : base(message)
        {
        }

        public NPFailToReadException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization calls this to restore the message and inner cause; without it, a
        /// serialized instance of this exception cannot be rebuilt.
        /// </summary>
        protected NPFailToReadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
