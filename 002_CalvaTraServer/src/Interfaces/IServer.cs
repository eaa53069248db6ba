using System;
using System.Collections.Generic;

namespace CalvaTra.Server.Interfaces
{
    /// <summary>
    /// The server core: its plug-ins, its users, and the calls into the CRAM runtime.
    /// </summary>
    public interface IServer : IDisposable
    {
        IEnumerable<Lazy<IPlugin>> Plugins { get; }
        IUserProvider Users { get; }
        IntPtr UserBase { get; }
        IntPtr GetSpace(int length);
        void SetChanged(IntPtr location);
        string CramEval(IUser user, string code);
        void Initialize();
        int GetTimeshareUsers();
    }
}
