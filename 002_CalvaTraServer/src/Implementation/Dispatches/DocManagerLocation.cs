/*
 * Tracks each user's document-manager folder and sends the client that folder's entries. Dispatch
 * turns the incoming path into a file URI, or null, and records it with the provider. A background
 * task then lists the folder, and SendFiles delivers the result. Under a shared lock, the updating
 * set lets only one listing per user run at a time. A listing that finishes after the location has
 * changed is thrown away and redone for the newest location.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Implementation.Dispatches
{
    [Export(typeof(IDispatch))]
    [Dispatch("dl")]
    class DocManagerLocation : IDispatch
    {
        [Import]
        public IOutputHandler Output { get; set; }
        [Import]
        public IDocManagerProvider DocManager { get; set; }

        /// <summary>
        /// Guards both the updating set and the read-and-compare of the provider's current
        /// location.
        /// </summary>
        private object syncLock = new object();
        /// <summary>
        /// Users with a listing in progress; a user is added in Dispatch and removed only once
        /// SendFiles has sent a result that matches the current location.
        /// </summary>
        private HashSet<IUser> updating = new HashSet<IUser>();

        public void Dispatch(IUser user, params object[] data)
        {
            string path = null;
            if (data.Length >= 1)
                path = data[0] as string;

            Uri uri = null;
            if (path != null)
            {
                // Appends a separator when missing, so "C:\docs" and "C:\docs\" produce the same
                // directory URI.
                if (!path.EndsWith(Path.DirectorySeparatorChar.ToString())
                    && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    path += Path.DirectorySeparatorChar;


                // Relative paths and non-file schemes become null, which later sends an empty
                // location and no files.
                if (!Uri.TryCreate(path, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeFile)
                    uri = null;
            }

            // The location is always recorded, but a second request while a listing is running
            // only updates it; the running listing's SendFiles then sees the newer location and
            // lists again.
            lock (syncLock)
            {
                DocManager.UpdateLocation(user, uri);
                if (updating.Contains(user))
                    return;
                updating.Add(user);
            }

            GetFiles(user, uri);
        }

        private void GetFiles(IUser user, Uri uri)
        {
            if (uri == null)
            {
                SendFiles(user, uri, new string[0]);
                return;
            }

            // Listing runs off the calling thread; a missing folder or any exception yields an
            // empty array instead of failing the continuation.
            var task = Task.Factory.StartNew(() =>
            {
                try
                {
                    var localPath = uri.LocalPath;
                    return Directory.Exists(localPath) ? Directory.GetFileSystemEntries(localPath) : new string[0];
                }
                catch (Exception)
                {
                    return new string[0];
                }
            });

            var task2 = task.ContinueWith((result) =>
            {
                SendFiles(user, uri, result.Result);
            });
        }

        private void SendFiles(IUser user, Uri uri, string[] files)
        {
            // Only the first 50 entries are sent, each converted from a local path to an absolute
            // URI string.
            files = files
                        .Take(50)
                        .Select((f) => new Uri(f, UriKind.Absolute).ToString())
                        .ToArray();

            lock (syncLock)
            {
                var location = DocManager.GetCurrentLocation(user);
                // If the location moved while listing, the result is dropped and a new listing
                // starts. The Monitor lock is re-entrant, so the synchronous null path into
                // SendFiles here does not deadlock.
                if (location != uri)
                {
                    GetFiles(user, location);
                    return;
                }

                var uriString = uri == null ? "" : uri.ToString();
                Output.OutputCommand(user, "docManagerLocation", new
                {
                    location = uriString,
                    files = files
                });

                updating.Remove(user);
            }
        }
    }
}
