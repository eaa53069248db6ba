/*
 * Creates a new folder, named by the "name" query value, inside the requested directory, which has
 * already been validated. When that name is taken it picks a free one, then replies 204 with no
 * body.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Pigeon.Server;
using Newtonsoft.Json;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    [Export]
    class DocsCreateDirectoryHandler
        : DocsHandler
    {
        protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
        {
            // The name must be a single path segment: Path.GetFileName strips any directory part,
            // so "a/b" fails the comparison, and ".." is rejected explicitly.
            if (!request.Query.TryGetValue("name", out string name) || name == "" || name == ".." || name != Path.GetFileName(name))
            {
                Invalid(request);
                return;
            }

            var path = Path.Combine(requestedUri.LocalPath, name);
            int number = 0;

            // Collisions get a numbered suffix, e.g. if "Reports" exists try "Reports (1)", then
            // "Reports (2)", until one is free.
            while (Directory.Exists(path))
            {
                number += 1;
                path = string.Format("{0} ({1})", Path.Combine(requestedUri.LocalPath, name), number);
            }

            var directory = Directory.CreateDirectory(path);
            request.Send(204);

        }
    }
}
