using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The queue of output for each user, read by the client protocol.
    /// </summary>
    public interface IOutputHandler
    {
        void OutputCommand(IUser user, string name, object data = null);

        /// <summary>
        /// Queues the changed fields as records (called by the CRAM runtime).
        /// </summary>
        void OutputFields(IUser user, IEnumerable<TableField> fields);

        /// <summary>
        /// Ends with the next output, or cancelled when the timeout passes or the token is cancelled.
        /// </summary>
        Task<IOutput> GetOutput(IUser user, int timeout, CancellationToken cancel);

        /// <summary>
        /// The next queued output, or null when there is none.
        /// </summary>
        IOutput TryGetOutput(IUser user);
    }
}
