/*
 * Exception whose fixed message says the specified user is invalid.
 */
using System;

namespace CalvaTra.Server.HttpProtocol
{
    class InvalidUserException : Exception
    {
        public InvalidUserException() : base("The specified user is invalid")
        {
        }
    }
}
