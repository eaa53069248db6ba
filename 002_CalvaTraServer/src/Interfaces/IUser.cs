using System;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// A numbered user (terminal slot) of the CRAM runtime, identified by its location.
    /// </summary>
    public interface IUser
    {
        int Number { get; }
        IntPtr Location { get; }
        bool IsManaged { get; }
        IUserTable this[string tableId] { get; }
        IUserTable TryGetTable(string tableId);
    }
}
