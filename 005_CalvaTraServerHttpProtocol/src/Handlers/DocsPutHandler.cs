/*
 * Writes the request body to the requested path as a new file, creating any missing directories,
 * and answers 204. An absent body yields an empty file.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocsPutHandler
		: DocsHandler
	{
		protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
		{
			var data = request.RequestBody ?? new byte[0];
			var location = requestedUri.LocalPath;
			var directory = Path.GetDirectoryName(location);

			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}

			var path = location;
			var number = 1;

			// Each retry builds the name from the original path, e.g. "a.txt", then "a (1).txt",
			// then "a (2).txt", until none exists.
			while (File.Exists(location))
			{
				var filename = Path.GetFileNameWithoutExtension(path);
				filename = filename + " (" + (number++) + ")" + Path.GetExtension(path);
				location = Path.Combine(directory, filename);
			}

			File.WriteAllBytes(location, data);
			request.Send(204);
		}
	}
}
