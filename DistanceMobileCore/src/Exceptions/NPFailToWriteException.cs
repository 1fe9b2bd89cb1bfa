using System;
using System.Runtime.Serialization;

namespace DistanceMobileCore.Exceptions
{
    /// <summary>
    /// This exception can be thrown for whatever reason when trying to write data to it.
    /// </summary>
    [Serializable]
    internal class NPFailToWriteException : Exception
    {
        public NPFailToWriteException()
        {
        }

        public NPFailToWriteException(string message) : base(message)
        {
        }

        public NPFailToWriteException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Deserialization uses this constructor; the type is internal, so code outside this
        /// assembly can only catch it as a plain Exception.
        /// </summary>
        protected NPFailToWriteException(SerializationInfo info,StreamingContext context) : base(info,context)
        {
        }
    }
}
