using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.IO
{
    /// <summary>
    /// Keeps the report output ports, one per address, each attached to a user and an output handler.
    /// </summary>
    [Export]
    class Ports
    {
        /// <summary>
        /// Defines which implementation of an output handler will be used for the plugin. E.g. LocalPrint creates an output that prints documents to a local printer.
        /// </summary>
        [Import]
        public IReportOutput Output { get; set; }

        /// <summary>
        /// Keyed by address, so each address holds at most one port at a time.
        /// </summary>
        private Dictionary<IntPtr, Port> ports = new Dictionary<IntPtr, Port>();

        /// <summary>
        /// Initializes the chosen output handler for a specific user.
        /// </summary>
        /// <param name="user">Specifies a user as defined in SOLMEREN system settings.</param>
        public void Init(IUser user, IntPtr address)
        {
            Port port;
            // An existing port at this address is removed from the map before it is disposed, so
            // the map never points to a disposed port; re-running Init replaces rather than
            // duplicates.
            if (ports.TryGetValue(address, out port))
            {
                ports.Remove(address);
                port.Dispose();
            }

            // Creates an instance of a port attached to a specific user and sets it active.
            port = new Port(address, user, Output);
            // Add is safe here because any earlier entry for this address was removed above.
            ports.Add(address, port);
        }

        /// <summary>
        /// Unknown addresses are ignored, so stopping twice or stopping a port never started does
        /// nothing.
        /// </summary>
        public void Stop(IntPtr address)
        {
            Port port;
            if (ports.TryGetValue(address, out port))
            {
                ports.Remove(address);
                port.Dispose();
            }
        }
    }
}
