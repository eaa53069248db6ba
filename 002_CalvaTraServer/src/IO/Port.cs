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
        private readonly IHandler handler = new PDF();

        public Port(IntPtr address, IUser user, IReportOutput output)
        {
            Address = address;
            User = user;
            Output = output;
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
