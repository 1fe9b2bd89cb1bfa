/*
 * Application exception whose own Message property holds the constructor's text, or null without
 * one.
 */
using System;

namespace DistanceMobileCore
{
    public class NPRuntimeException : Exception
    {
        public NPRuntimeException() { }

        public NPRuntimeException(string message) : base(message) { Message = message; }

        private string message;

        public string Message { get => message; set => message = value; }
    }
}
