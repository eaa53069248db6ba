/*
 * Base for the document endpoints: it resolves the user's base location and validates the "path"
 * query as an absolute file URI inside that base. Only then does it call the derived Process
 * overload. Failures map to fixed JSON errors: 400 for bad input, 403 outside the base, and 500
 * when an IOException escapes the derived handler.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	abstract class DocsHandler
		: SessionHandler
	{
		[Import]
		public IDocManagerProvider DocManager { get; set; }

		protected override void Process(Session session, ServerRequest request)
		{
			var user = session.User;

			// A null base means the user has no document location, which the check below turns
			// into 403.
			var baseUri = DocManager.GetCurrentLocation(user);
			if (!request.Query.TryGetValue("path", out string path))
			{
				Invalid(request);
				return;
			}

			Uri uri;
			// Only file-scheme URIs pass, so http or any other scheme is answered as invalid.
			if (!Uri.TryCreate(path, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeFile)
			{
				Invalid(request);
				return;
			}

			// Derived handlers only ever receive a requestedUri for which IsBaseOf on the base
			// returned true.
			if (baseUri == null || !baseUri.IsBaseOf(uri))
			{
				Forbidden(request);
				return;
			}

			// Only IOException is translated to 500; other exceptions propagate to the caller.
			try
			{
				Process(baseUri, uri, request);
			}
			catch (IOException)
			{
				Error(request);
			}
		}

		protected abstract void Process(Uri baseUri, Uri requestedUri, ServerRequest request);

		protected static void Invalid(ServerRequest request)
		{
			request.SendJson(400, new ErrorData("invalid", "Invalid request data"));
		}

		protected static void Forbidden(ServerRequest request)
		{
			request.SendJson(403, new ErrorData("forbidden", "The specified path is forbidden"));
		}

		protected static void NotFound(ServerRequest request)
		{
			request.SendJson(404, new ErrorData("notfound", "The specified file could not be found"));
		}

		protected static void Error(ServerRequest request)
		{
			request.SendJson(500, new ErrorData("error", "Error accessing file"));
		}


	}
}
