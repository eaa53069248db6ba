/*
 * Opens an Explorer window on the server machine showing the folder that contains the requested
 * path, then answers 201. A missing folder gives 404.
 */
using Pigeon.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocsRevealHandler
		: DocsHandler
	{
		protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
		{
			// The parent directory is used, so revealing a file shows the folder it lives in.
			var location = Path.GetDirectoryName(requestedUri.LocalPath);

			if (!Directory.Exists(location))
			{
				DocsHandler.NotFound(request);
				return;
			}

			// The path is quoted so that folders with spaces reach explorer.exe as one argument.
			System.Diagnostics.Process.Start("explorer.exe", "\"" + location + "\"");
			request.Send(201);
		}

		private static readonly Dictionary<string, string> FileTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
		{ { ".bmp", "image/bmp" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".pdf", "application/pdf" }, { ".png", "image/png" } };
	}
}
