/*
 * An NPRuntimeException whose Message is set to the given text.
 */
using System;

namespace DistanceMobileCore
{
    public class UpdateException : NPRuntimeException
    {
        public UpdateException(String message)
        {
            Message = message;
        }
    }
}
