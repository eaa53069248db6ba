/*
 * Exception for a report asked for an output type it cannot produce; the constructors taking an
 * output name build the message from it.
 */
using System;
using System.Runtime.Serialization;

namespace CalvaTra.Server.Core.Areas.Reports
{
    [Serializable]
    internal class OutputNotSupportedException : Exception
    {
        public OutputNotSupportedException()
        {
        }

        public OutputNotSupportedException(string output)
            : base(DefaultMessage(output))
        {
        }

        public OutputNotSupportedException(
            string output,
            Exception innerException
        ) : base(DefaultMessage(output), innerException)
        {
        }

        protected OutputNotSupportedException(
            SerializationInfo info,
            StreamingContext context
        ) : base(info, context)
        {
        }

        /// <summary>
        /// For example, output "xlsx" gives "xlsx is not a supported output type for this report.",
        /// and a null output gives the message with nothing before it.
        /// </summary>
        private static string DefaultMessage(string output)
        {
            return output +
                   " is not a supported output type for this report.";
        }
    }
}
