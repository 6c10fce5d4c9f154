using System;

namespace Shared.Infra.Exceptions
{
    /// <summary>
    /// Adds no state of its own; the message and any inner exception are held by the base
    /// Exception.
    /// </summary>
    public class XsdValidationFailedException : Exception
    {
        public XsdValidationFailedException()
        {
        }

        public XsdValidationFailedException(string message)
        : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so its stack trace survives being
        /// wrapped.
        /// </summary>
        public XsdValidationFailedException(string message, Exception inner)
        : base(message, inner)
        {
        }
    }
}
