/*
 * Records startup by overwriting started.txt in the working directory with the current local time
 * as text.
 */
using System;
using CalvaTra.Client.Diagnostics;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using CalvaTra.Client.Web;
using CalvaTra.Client.USB;

namespace CalvaTra.Client
{
    public static class ClientInterop
    {
        public static void Startup()
        {
            System.IO.File.WriteAllText("started.txt", DateTime.Now.ToString());
        }
    }
}
