/*
 * Composed plugin host that forwards memory and evaluation calls to ServerInterop. It also starts
 * up and shuts down every imported plugin.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation {
	[Export(typeof(IServer))]
	internal class Server : MarshalByRefObject, IServer, IDisposable {
		public Server() {
		}

		#region IServer Members
		[ImportMany]
		public IEnumerable<Lazy<IPlugin>> Plugins { get; set; }
		[Import]
		// ReSharper disable once UnusedAutoPropertyAccessor.Local
		public IUserProvider Users { get; set; }
		public IntPtr UserBase { get { return ServerInterop.UserBasePtr; } }
		public IntPtr GetSpace(int length) { return ServerInterop.GetSpace(length); }
		public void SetChanged(IntPtr location) { ServerInterop.SetChanged(location); }
		public string CramEval(IUser user, string code) { return ServerInterop.CramEval(user.Location, code); }


		#endregion

		#region IDisposable Members
		/// <summary>
		/// Calls Shutdown on each plugin, creating any plugin not yet created.
		/// </summary>
		public void Dispose() {
			foreach (var plugin in Plugins)
				plugin.Value.Shutdown();
		}

		/// <summary>
		/// Reading Value creates each lazily imported plugin if it doesn't exist yet, so plugins
		/// are built here in enumeration order before Startup runs.
		/// </summary>
		public void Initialize() {
			foreach (var plugin in Plugins)
				plugin.Value.Startup();
		}

		public int GetTimeshareUsers() {
			return ServerInterop.GetTimeshareUsers();
		}
		#endregion
	}
}
