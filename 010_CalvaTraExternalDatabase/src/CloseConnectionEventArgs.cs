/*
 * Event data for ClosingConnection, carrying the connection entry about to close.
 */
using System;

namespace CalvaTra.ExternalDatabase
{
    public class CloseConnectionEventArgs : EventArgs
    {
        public ConnectionInfo Connection;

        public CloseConnectionEventArgs()
            : base()
        {
        }
    }
}
