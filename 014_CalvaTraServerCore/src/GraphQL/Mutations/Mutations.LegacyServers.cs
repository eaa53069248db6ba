using HotChocolate;
using HotChocolate.Authorization;
using HotChocolate.Types;
using CalvaTra.Server.Core.Data.Models.Servers;
using CalvaTra.Server.Core.Services.LegacyServers;
using System;
using System.Collections.Generic;
using System.IO;
using Path = System.IO.Path;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.GraphQL.Mutations.LegacyServers.Inputs;
using CalvaTra.Server.Core.GraphQL.Queries.LegacyServers.Models;
using CalvaTra.Server.Core.GraphQL.Mutations.Models;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
	public partial class Mutations
	{

		#region LegacyServerUpdate
		/// <summary>
		/// Updates the server.
		/// </summary>
		/// <param name="manager">The manager.</param>
		/// <param name="input">The input.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<LegacyServer> LegacyServerUpdate([Service] ServerManagerService manager, LegacyServerUpdateInput input)
		{
			// Retrieve existing server.
			LegacyServer server = await manager.GetByIdAsync(input.Id);

			// If server does not exist.
			if (server is null)
			{
				// Throw exception.
				throw new ArgumentException($"Server '{input.Id}' was not found.");
			}

			// Update server.config file.
			await UpdateServerConfig(input.Directory, input.Number, input.Url, input.WebServerUri);

			// Update service.
			server.Directory = input.Directory;
			server.Name = input.Directory.Split("\\").Last();
			server.Number = input.Number;
			server.Application = input.Exe;
			server.Dll = input.Dll;
			server.Fmt = input.Fmt;
			server.Par = input.Par;
			server.Url = input.Url;
			server.Port = input.Port;
			server.Startup = input.Startup.ToString();
			server.ShutdownTimeout = input.ShutdownTimeout;
			server.Notes = input.Notes;

			// Invoke server service.
			ServerService service = manager.GetRequiredService(input.Id);

			// Retrieve running status.
			bool isRunning = service.IsRunning;

			// If running.
			if (isRunning)
			{
				// Stop service for update.
				service.Stop();
            }

			try
			{
				// If dll copy is needed.
				if (input.DllSource is not null)
				{
					// Copy the new file over.
					File.Copy(input.Directory + "\\" + input.DllSource, input.Directory + "\\" + input.Dll, true);
				}

				// If par copy is needed.
				if (input.ParSource is not null)
				{
					// Copy the new file over.
					File.Copy(input.Directory + "\\" + input.ParSource, input.Directory + "\\" + input.Par, true);
				}

				// If fmt copy is needed.
				if (input.FmtSource is not null)
				{
					// Copy the new file over.
					File.Copy(input.Directory + "\\" + input.FmtSource, input.Directory + "\\" + input.Fmt, true);
				}

				// Update the server.
				await manager.UpdateAsync(server);
			}
			finally
			{
				// If was running.
				if (isRunning)
				{
					// Start service.
					service.Start();
				}
			}

			// Return updated server.
			return server;
		}
        #endregion

        #region Add
        /// <summary>
        /// Adds a new legacy server.
        /// </summary>
        /// <param name="serverManagerService">The server manager service.</param>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        [AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<LegacyServer> LegacyServerAdd([Service] ServerManagerService serverManagerService, LegacyServerAddInput input)
		{
			// Create base model info.
			DateTime updated = DateTime.Now;

			// Create server object.
			LegacyServer server = new LegacyServer
			{
				Added = updated,
				Updated = updated,
				Directory = input.Directory,
				Name = input.Directory.Split('\\', '/').Last(),
				Number = input.Number,
				Application = input.Exe,
				Dll = input.Dll,
				Fmt = input.Fmt,
				Par = input.Par,
				Url = input.Url,
				Port = input.Port,
				Startup = input.Startup.ToString(),
				ShutdownTimeout = input.ShutdownTimeout,
				Notes = input.Notes
			};

			// Make sure that the directory exists.
			if (!Directory.Exists(input.Directory))
			{
				// create directory.
				Directory.CreateDirectory(input.Directory);

			}

			// Build legacy server source directory.
			string sourceFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LegacyServer");

			// loop that creates directories.
			Parallel.ForEach(Directory.GetDirectories(sourceFolder, "*", SearchOption.AllDirectories),
				dirPath =>
				{
					// Create directory.
					string dirlocation = Path.Combine(input.Directory, Path.GetRelativePath(sourceFolder, dirPath));
					if (!Directory.Exists(dirlocation))
					{
						Directory.CreateDirectory(dirlocation);
					}
				});

			// loop that file copy.
			Parallel.ForEach(Directory.GetFiles(sourceFolder, "*", SearchOption.AllDirectories),
				dirPath =>
				{
					// copy file.
					string filelocation = Path.Combine(input.Directory, Path.GetRelativePath(sourceFolder, dirPath));
					if (!File.Exists(filelocation))
					{
						// copy from source to target.
						File.Copy(dirPath, filelocation);
					}
				});

			// If dll copy is needed.
			if (input.DllSource is not null)
			{
				// Copy the new file over, overwriting the defaults.
				File.Copy(Path.Combine(input.Directory, input.DllSource), Path.Combine(input.Directory, input.Dll), true);
			}

			// If par copy is needed.
			if (input.ParSource is not null)
			{
				// Copy the new file over, overwriting the defaults.
				File.Copy(Path.Combine(input.Directory, input.ParSource), Path.Combine(input.Directory, input.Par), true);
			}

			// If fmt copy is needed.
			if (input.FmtSource is not null)
			{
				// Copy the new file over, overwriting the defaults.
				File.Copy(Path.Combine(input.Directory, input.FmtSource), Path.Combine(input.Directory, input.Fmt), true);
			}

			// Update legacy server config.
			await UpdateServerConfig(input.Directory, input.Number, input.Url, input.WebServerUri);

			// Insert and return the newly inserted server.
			LegacyServer insertedServer = await serverManagerService.CreateAsync(server);
			return insertedServer;
		}
		#endregion

		#region LegacyServerDelete
		/// <summary>
		/// Deletes the specified server service.
		/// </summary>
		/// <param name="serverManagerService">The server manager service.</param>
		/// <param name="input">The input.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<bool> LegacyServerDelete([Service] ServerManagerService serverManagerService, LegacyServerDeleteInput input)
		{
			// Retrieve server directory.
			LegacyServer server = await serverManagerService.GetByIdAsync(input.Id);
			if (server == null)
				return false;
			string directory = server.Directory;

			// Delete from manager (removes the service).
			await serverManagerService.DeleteAsync(input.Id);

			// If delete files is set.
			if (input.DeleteFiles is true)
			{
				// Remove files in the directory.
				if(Directory.Exists(directory))
					Directory.Delete(directory, true);
			}

			// Return success.
			return true;
		}
		#endregion

		#region UpdateServerConfig
		/// <summary>
		/// Updates the server configuration.
		/// </summary>
		/// <param name="directory">The directory.</param>
		/// <param name="serverNumber">The server number.</param>
		/// <param name="url">The URL.</param>
		/// <param name="webServerUri">The web server URI.</param>
		private async Task UpdateServerConfig(string directory, int? serverNumber, string url, string webServerUri)
		{
			// server.config path.
			string path = Path.Combine(directory, "server.config");

			// Build XML document.
			var xDoc = new System.Xml.XmlDocument();

			// Load.
			xDoc.Load(path);

			// values to update.
			if (serverNumber != null)
			{
				// Update the legacy server number
				var node = xDoc.SelectSingleNode("/configuration/appSettings/add[@key='legacyServerNumber']/@value");
				if (node != null)
					node.Value = serverNumber.ToString();
			}

			// Update web server URL: webServerUri
			if (webServerUri != null && Uri.TryCreate(webServerUri, UriKind.Absolute, out var webUri))
			{
				// Update the web server URL
				var node = xDoc.SelectSingleNode("/configuration/appSettings/add[@key='webServerUri']/@value");
				if (node != null)
					node.Value = webUri.ToString();
			}

			// Update legacy server url.
			if (url != null && Uri.TryCreate(url, UriKind.Absolute, out var serverUri))
			{
				// Update the legacy server URL
				var node = xDoc.SelectSingleNode("/configuration/appSettings/add[@key='httpPort']/@value");
				if (node != null)
					node.Value = serverUri.Port.ToString();
			}

			// Save changes.
			await using (var xmlWriter = System.Xml.XmlWriter.Create(path, new() { Indent = true, Async = true }))
			{
				xDoc.WriteTo(xmlWriter);
			}
        }
		#endregion

		#region LegacyServerFileUploadAsync
		/// <summary>
		/// Applies the specified files to a legacy server.
		/// </summary>
		/// <param name="file">The files.</param>
		/// <param name="directory">The directory.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<LegacyServerDirectoryInfo> LegacyServerFileUploadAsync([GraphQLType(typeof(NonNullType<UploadType>))] IFile file, string directory)
		{
			// Get the target file name and path.
			string fname = Path.Combine(directory, file.Name);
			
			// Create the file.
			File.Create(fname).Close();

			// Create file read stream.
			Stream readStream = file.OpenReadStream();

			// Create write stream.
			FileStream fileWriteStream = File.OpenWrite(fname);

			// Copy stream to file.
			await readStream.CopyToAsync(fileWriteStream);

			// Close streams.
			fileWriteStream.Close();
			readStream.Close();

			// Return directory info.
			return new LegacyServerDirectoryInfo(directory, null);
		}
		#endregion

		#region Server control
		/// <summary>
		/// Starts a legacy server.
		/// </summary>
		/// <param name="serverId">The server identifier.</param>
		/// <param name="manager">The manager.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public bool LegacyServerStart(string serverId, [Service] ServerManagerService manager)
		{
			// Get server service.
			ServerService serverService = manager.GetRequiredService(serverId);

			// If not found, return error.
			if (serverService is null)
			{
				return false;
			}

			// Start the service.
			serverService.Start();

			// Return success.
			return true;
		}

		/// <summary>
		/// Stops a legacy server.
		/// </summary>
		/// <param name="serverId">The server identifier.</param>
		/// <param name="manager">The manager.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public bool LegacyServerStop(string serverId, [Service] ServerManagerService manager)
		{
			// Get server service.
			ServerService serverService = manager.GetRequiredService(serverId);

			// If not found, return error.
			if (serverService is null)
			{
				return false;
			}

			// Stop the service.
			serverService.Stop();

			// Return success.
			return true;
		}
		#endregion

		#region LegacyServerApplyUpdates
		/// <summary>
		/// Applies the legacy server updates.
		/// </summary>
		/// <param name="serverId">The server identifier.</param>
		/// <param name="manager">The manager.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<LegacyServer> LegacyServerApplyUpdates(string serverId, [Service] ServerManagerService manager)
		{
			// Retrieve server.
			LegacyServer server = await manager.GetByIdAsync(serverId);

			// If server not found.
			if (server is null)
				return null;

			// Get available updates.
			List<LegacyServerFile> updates = FileInformation.GetAvailableUpdates(server.Directory);

			// If no available updates.
			if (updates.Count == 0)
				return server;

			// Get service.
			ServerService serverService = manager.GetRequiredService(serverId);

			// Get running status.
			bool running = serverService.IsRunning;

			// If is running.
			if (running)
			{
				// Stop the server.
				serverService.Stop();
			}

			try
			{
				// Copy available files to current directory files.
				updates.ForEach((LegacyServerFile f) =>
				{
					// If no source file.
					if (f.AvailableFile == null) return;

					// Calculate file name.
					string fi = Path.Combine(server.Directory, f.AvailableFile.Name);

					// If target exists.
					if (File.Exists(fi))
					{
						// Delete target file.
						File.Delete(fi);
					}

					// Copy source to target.
					File.Copy(f.AvailableFile.FullName, fi);
				});
			}
			finally
			{
				// If was previously running.
				if (running)
				{
					// Resume operation service.
					serverService.Start();
				}
			}

			// Return result.
			return server;
		}
		#endregion

		#region LegacyServerAuthorize
		/// <summary>
		/// Authorizes a legacy server.
		/// </summary>
		/// <param name="serverId">The server identifier.</param>
		/// <param name="verificationCode">The verification code.</param>
		/// <param name="manager">The manager.</param>
		/// <returns></returns>
		[AuthorizeAttribute(Policy = "SystemAdmin")]
		public async Task<LegacyServerAuthorizeResult> LegacyServerAuthorize(string serverId, string verificationCode, [Service] ServerManagerService manager)
		{
			// Get server service.
			ServerService serverService = manager.GetRequiredService(serverId);

			// If not found, return.
			if (serverService is null)
				return null;

			// Error placeholder.
			string error = null;

			try
			{
				// Request authorization.
				await serverService.AuthorizeAsync(verificationCode);
			}
			catch (FormatException fe)
			{
				// Set error.
				error = fe.Message;
			}
			catch (IOException ioe)
			{
				// Set error.
				error = ioe.Message;
			}

			// Return result.
			return new LegacyServerAuthorizeResult
			{
				Error = error,
				Success = string.IsNullOrEmpty(error)
			};
		}
        #endregion
    }
}
