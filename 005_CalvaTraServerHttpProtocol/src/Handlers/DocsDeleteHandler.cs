/*
 * Deletes the file or directory at the requested path and answers 204; directories are removed
 * recursively with their contents.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using CalvaTra.Server.HttpProtocol.Data;
using CalvaTra.Server.Interfaces;
using Newtonsoft.Json;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class DocsDeleteHandler
        : DocsHandler
    {
        protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
        {
            var location = requestedUri.LocalPath;

            // Anything that is not an existing directory goes to File.Delete; an IOException from
            // either call becomes a 500 in DocsHandler.
            if (Directory.Exists(location))
                Directory.Delete(location, true);
            else
                File.Delete(location);

            request.Send(204);
        }
    }
}
