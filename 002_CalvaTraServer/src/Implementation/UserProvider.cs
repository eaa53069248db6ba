/*
 * Keeps one User per native location, indexed by location and by number, and creates a user on the
 * first lookup of its location. Lookups read the current dictionaries without locking. Create
 * builds copies under a lock and swaps them in, so collections already published are not changed
 * afterward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation {
	[Export(typeof(IUserProvider))]
	internal class UserProvider: MarshalByRefObject, IUserProvider {
		[Import]
		// ReSharper disable once UnusedAutoPropertyAccessor.Local
		public IServer Server { get; set; }
		[Import]
		// ReSharper disable once UnusedAutoPropertyAccessor.Local
		public IDatabaseMetadataProvider Names { get; set; }

		/// <summary>
		/// Throws KeyNotFoundException for an unknown number, where TryGetUser returns null
		/// instead.
		/// </summary>
		public IUser GetUser(int number) {
			return numbers[number];
		}
		public IUser TryGetUser(int number) {
			User user;
			if (!numbers.TryGetValue(number, out user))
				return null;
			return user;
		}
		public IUser GetUser(IntPtr location, bool managed) {
			User user;
			if (!locations.TryGetValue(location, out user))
				user = Create(location);
			// IsManaged is only ever raised here and never cleared.
			if (managed && !user.IsManaged)
				user.IsManaged = true;
			return user;
		}

		public IEnumerable<IUser> Users { get { return users; } }

		private volatile Dictionary<IntPtr, User> locations = new Dictionary<IntPtr, User>();
		private volatile Dictionary<int, User> numbers = new Dictionary<int, User>();
		private volatile List<User> users = new List<User>();
		private object syncLock = new object();

		private User Create(IntPtr location) {
			lock (syncLock) {
				User user;
				// Checked again under the lock so that two callers racing for the same location
				// share one User.
				if (locations.TryGetValue(location, out user))
					return user;

				user = new User(Server, Names, location);
				var newLocations = new Dictionary<IntPtr, User>(locations);
				newLocations[location] = user;
				var newNumbers = new Dictionary<int, User>(numbers);
				newNumbers[user.Number] = user;

				var newUsers = new List<User>(users);
				newUsers.Add(user);

				// Between these assignments, a reader can see the new locations while numbers and
				// users still hold the older copies.
				locations = newLocations;
				numbers = newNumbers;
				users = newUsers;

				return user;
			}
		}
	}
}
