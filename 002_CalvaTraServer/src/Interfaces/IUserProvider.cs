/*
 * Looks up a user by number, with a Try form, or by location and managed flag, and lists the
 * users.
 */
using System;
using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    public interface IUserProvider
    {
        IUser GetUser(int number);
        IUser TryGetUser(int number);
        IUser GetUser(IntPtr location, bool managed);
        IEnumerable<IUser> Users { get; }
    }
}
