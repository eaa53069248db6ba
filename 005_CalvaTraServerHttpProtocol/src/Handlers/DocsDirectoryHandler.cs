/*
 * Lists a directory's entries as FileData records, together with a breadcrumb chain of parent
 * folders up to the user's base location, and sends them as JSON DirectoryData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using Pigeon.Server;
using System.Linq;
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocsDirectoryHandler
		: DocsHandler
	{
		protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
		{
			var location = requestedUri.LocalPath;

			// A missing directory is not an error: the client gets 200 with null parents and an
			// empty file list.
			if (!Directory.Exists(location))
			{
				request.SendJson(200, new DirectoryData(null, new FileData[0]));
				return;
			}

			var files = new DirectoryInfo(location).EnumerateFileSystemInfos().Select(FileData.Create).ToArray();
			var parents = new List<DirectoryParent>();
			var parent = requestedUri;
			var separator = Path.DirectorySeparatorChar;
			// Walks upward one segment per pass until the path equals the base; trailing
			// separators are trimmed so "C:\docs\" and "C:\docs" compare equal.
			while (parent.LocalPath.TrimEnd(separator) != baseUri.LocalPath.TrimEnd(separator) && baseUri.IsBaseOf(requestedUri))
			{
				var split = parent.LocalPath.Split(separator);
				// Dropping the last split element gives the parent. For example, C:\docs\a\b
				// splits into C:, docs, a, b; the parent becomes C:\docs\a and the entry's name is
				// "a", taken from split[Count-2].
				parent = new Uri(string.Join(separator.ToString(), split.Take(split.Count() - 1)), UriKind.Absolute);
				var name = split[split.Count() - 2];
				parents.Add(new DirectoryParent(name, parent.ToString()));
			}

			request.SendJson(200, new DirectoryData(parents.ToArray(), files));
		}
	}
}
