using System;
using System.Collections.Concurrent;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation {
	/// <summary>
	/// Keeps the document-manager folder that the CRAM program last opened for each user (dispatch
	/// "dl"); null means none.
	/// </summary>
	[Export(typeof(IDocManagerProvider))]
	internal class DocManagerProvider: IDocManagerProvider {
		private readonly ConcurrentDictionary<IUser, Uri> locations = new ConcurrentDictionary<IUser, Uri>();

		public void UpdateLocation(IUser user, Uri location) {
			if (location == null)
				locations.TryRemove(user, out _);
			else
				locations[user] = location;
		}

		public Uri GetCurrentLocation(IUser user) {
			return locations.TryGetValue(user, out var location) ? location : null;
		}
	}
}
