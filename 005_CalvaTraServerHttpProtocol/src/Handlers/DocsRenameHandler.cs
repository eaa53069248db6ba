/*
 * Renames the requested file or directory within its parent to the "name" query value, adding a
 * numbered suffix when the target exists. Directories answer 201, files 204, and a missing source
 * 404.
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
    class DocsRenameHandler
        : DocsHandler
    {
        protected override void Process(Uri baseUri, Uri requestedUri, ServerRequest request)
        {
            // The new name must be one path segment other than "." or "..", so a rename cannot
            // move the item into another directory.
            if (!request.Query.TryGetValue("name", out string name) || name == "" || name != Path.GetFileName(name) || name == "." || name == "..")
            {
                Invalid(request);
                return;
            }

			var location = requestedUri.LocalPath;
			var target = Path.Combine(Path.GetDirectoryName(location), name);
			int number = 0;

			// Directories get a plain suffix: renaming to "new" when "new" exists gives "new (1)".
			if (Directory.Exists(location))
			{
				while (Directory.Exists(target))
				{
					number += 1;
					target = string.Format("{0} ({1})", Path.Combine(Path.GetDirectoryName(location), name), number);
				}

				Directory.Move(location, target);
				request.Send(201);
				return;
			}

			if (File.Exists(location))
			{
				// Files keep their extension after the number: when "b.pdf" is taken the target
				// becomes "b (1).pdf".
				var filename = new[] { Path.GetFileNameWithoutExtension(name), Path.GetExtension(name) };
				while (File.Exists(target))
				{
					number += 1;
					target = string.Format("{0} ({1}){2}", Path.Combine(Path.GetDirectoryName(location), filename[0]), number, filename[1]);
				}

				File.Move(location, target);
				request.Send(204);
				return;
			}

			// Neither a directory nor a file exists at the path, so the reply is a plain 404
			// without a JSON error body.
			request.Send(404);
		}
    }
}
