/*
 * Handles a POST by saving the request body to a file at the requested URI's local path, creating
 * any missing parent directory first, then replying with status 200.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Pigeon;
using Pigeon.Server;
using CalvaTra.Server.HttpProtocol;
using System.ComponentModel.Composition;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class DocsPostHandler : DocsHandler
    {
        protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
        {
            // A missing body becomes an empty array, so an empty file is still written.
            var requestBodyData = request.RequestBody ?? new byte[0];
            var path = requestedUri.LocalPath;
            string dirName = System.IO.Path.GetDirectoryName(path);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }
            // Overwrites any existing file at that path; status 200 is sent only if this write
            // returns without throwing.
            File.WriteAllBytes(path, requestBodyData);
            request.Send(200);
        }
    }
}
