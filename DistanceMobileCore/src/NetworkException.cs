/*
 * Network failure exception that keeps its text in the inherited Message member.
 */
using System;

namespace DistanceMobileCore
{
    public class NetworkException : NPRuntimeException
    {
        public NetworkException(String message)
        {
            // Set after the parameterless base constructor runs.
            Message = message;
        }
    }
}
