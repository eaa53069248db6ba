/*
 * Streams the requested file back with status 200. Content-Type comes from a small extension
 * table, and unknown types fall back to a binary download with the file name in
 * Content-Disposition.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocsGetHandler
		: DocsHandler
	{
		protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
		{
			var location = requestedUri.LocalPath;
			if (!File.Exists(location))
			{
				NotFound(request);
				return;
			}

			var stream = File.OpenRead(location);
			var extension = Path.GetExtension(location);
			// Known types are served inline with their type. Anything else, including files with
			// no extension, is marked application/octet-stream and sent as an attachment.
			if (FileTypes.ContainsKey(extension))
				request.ResponseHeaders["Content-Type"] = FileTypes[extension];
			else
			{
				request.ResponseHeaders["Content-Type"] = "application/octet-stream";
				request.ResponseHeaders["Content-Disposition"] = "attachment; filename=" + Path.GetFileName(location);
			}

			request.Send(200, stream);
		}

		/// <summary>
		/// Lookup ignores case, so ".JPG" and ".jpg" both map to image/jpeg.
		/// </summary>
		private static readonly Dictionary<string, string> FileTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{ { ".bmp", "image/bmp" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".pdf", "application/pdf" }, { ".png", "image/png" } };
	}
}
