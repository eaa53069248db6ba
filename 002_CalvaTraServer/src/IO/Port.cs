using System;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.IO.PortHandlers;

namespace CalvaTra.Server.IO
{
    /// <summary>
    /// A print port of a user: the bytes the CRAM program prints at its address go to a PDF
    /// printer emulation.
    /// </summary>
    class Port : IDisposable
    {
        private readonly IHandler handler;

        public Port(IntPtr address, IUser user, IReportOutput output)
        {
            Address = address;
            User = user;
            Output = output;
            // A web user's finished print goes to its browser client through the report output.
            handler = new PDF { Finished = user != null && user.IsManaged ? (name, data) => output.SaveReportPdf(user, name, data) : null };
            ServerInterop.OpenPort(address, Write);
        }

        public IntPtr Address { get; private set; }
        public IUser User { get; private set; }
        public IReportOutput Output { get; private set; }

        private void Write(byte[] data)
        {
            foreach (var b in data)
                handler.Handle(b);
        }

        public void Dispose()
        {
            ServerInterop.ClosePort(Address);
        }
    }
}
