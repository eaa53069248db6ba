/*
 * Serves a Markdown help file as a download from the "docs" folder next to the application, named
 * by the last segment of the request path.
 */
using System;
using System.IO;
using System.Linq;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class DocumentationHandler
		: SessionHandler
	{
		protected override void Process(Session session, ServerRequest request)
		{
			// The last URL segment is the document name; a request ending in "docs" itself names
			// no file and gets 400.
			var subpath = request.Path.Split('/').LastOrDefault();
			if (subpath == null || subpath == "docs")
			{
				request.SendJson(400, new ErrorData("invalid", "Invalid file name"));
				return;
			}

            var docs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "docs");

			// ".md" is appended, so "/docs/setup" maps to docs\setup.md; a missing file also
			// answers 400 rather than 404.
			var docpath = Path.Combine(docs, subpath + ".md");
			if (!File.Exists(docpath))
			{
				request.SendJson(400, new ErrorData("invalid", "Invalid file name"));
				return;
			}

			var stream = File.OpenRead(docpath);
			request.ResponseHeaders["Content-Type"] = "application/octet-stream";
			request.ResponseHeaders["Content-Disposition"] = "attachment; filename=" + subpath;
			request.Send(200, stream);
		}
	}
}
