/*
 * Copies or moves a file or directory named by "oldLocation" into the requested directory under
 * the name "name". An "action" of "cut" deletes the source after the copy; any other non-empty
 * value leaves it in place. Both source and destination are checked against the user's base
 * location, and name clashes get a numbered suffix.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocsPasteHandler
		: DocsHandler
	{
		protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
		{
			// All three query values are required and must be non-empty; each failure answers 400
			// before the disk is touched.
			if (!request.Query.TryGetValue("oldLocation", out string oldLocation) || oldLocation == "")
			{
				Invalid(request);
				return;
			}

			if (!request.Query.TryGetValue("name", out string name) || name == "")
			{
				Invalid(request);
				return;
			}

			if (!request.Query.TryGetValue("action", out string action) || action == "")
			{
				Invalid(request);
				return;
			}

			Uri oldUri;
			if (!Uri.TryCreate(oldLocation, UriKind.Absolute, out oldUri) || oldUri.Scheme != Uri.UriSchemeFile)
			{
				Invalid(request);
				return;
			}

			// The source gets the same base-location check that DocsHandler applies to the
			// requested path.
			if (!baseUri.IsBaseOf(oldUri))
			{
				Forbidden(request);
				return;
			}

			var location = oldUri.LocalPath;

			// GetFullPath resolves segments such as ".." inside name, so a name like "../x" that
			// would leave the base is refused with 403.
			if (!baseUri.IsBaseOf(new Uri(Path.GetFullPath(requestedUri.LocalPath + "/" + name))))
			{
				Forbidden(request);
				return;
			}

			// Directories get a numbered suffix while the destination exists, e.g. "img", then
			// "img (1)".
			if (Directory.Exists(location))
			{
				int number = 0;
				var path = (requestedUri.LocalPath + "/" + name);

				while (Directory.Exists(path))
				{
					number += 1;
					path = string.Format("{0}/{1} ({2})", requestedUri.LocalPath, name, number);
				}

				DirectoryCopy(location, path, true, request);

				// The source is deleted only after DirectoryCopy returns, so it stays if copying
				// throws.
				if (action == "cut")
					Directory.Delete(location, true);
			} else if (File.Exists(location))
			{
				int number = 0;
				var path = (requestedUri.LocalPath + "/" + name);
				// The number goes before the extension: "a.txt" becomes "a (1).txt", then "a
				// (2).txt".
				var filename = new[] { Path.GetFileNameWithoutExtension(name), Path.GetExtension(name) };

				while (File.Exists(path))
				{
					number += 1;
					path = string.Format("{0}/{1} ({2}){3}", requestedUri.LocalPath, filename[0], number, filename[1]);
				}

				File.Copy(location, path);

				if (action == "cut")
					File.Delete(location);
			}
			else
			{
				// The source is neither a file nor a directory, so the reply is a bare 400 without
				// a JSON error body.
				request.Send(400);
				return;
			}

			request.Send(204);

		}

		/// <summary>
		/// Recursively copies the files and, when copySubDirs is true, each subdirectory. CopyTo is
		/// called with overwrite false, so an existing destination file throws an IOException,
		/// which the base class turns into 500.
		/// </summary>
		private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, ServerRequest request)
		{
			DirectoryInfo dir = new DirectoryInfo(sourceDirName);

			if (!dir.Exists)
			{
				request.Send(400);
			}

			DirectoryInfo[] dirs = dir.GetDirectories();
			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}

			FileInfo[] files = dir.GetFiles();
			foreach (FileInfo file in files)
			{
				string path = Path.Combine(destDirName, file.Name);
				file.CopyTo(path, false);
			}

			// Subdirectories are copied depth-first by recursion into their new destination path.
			if (copySubDirs)
			{
				foreach (DirectoryInfo subdir in dirs)
				{
					int number = 0;
					var path = Path.Combine(destDirName, subdir.Name);

					while (File.Exists(path))
					{
						number += 1;
						path = string.Format("{0} ({1})", Path.Combine(destDirName, subdir.Name), number);
					}
					DirectoryCopy(subdir.FullName, path, copySubDirs, request);
				}
			}
		}
	}
}
