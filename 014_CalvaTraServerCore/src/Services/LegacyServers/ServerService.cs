/*
 * Runs and watches one legacy server process: it starts the configured executable with arguments
 * built from the stored settings, captures its output into a bounded log, and samples CPU and
 * memory on each Heartbeat call. A single syncLock guards the process, the state and the log. The
 * Exited handler turns an unexpected exit into the Crashed state, and the next Heartbeat either
 * restarts the server or gives up after too many recent startups or when the server asked for
 * authorization. Stop first releases a named semaphore passed to the process and falls back to
 * killing it. The server number, HTTP port and web URI are read from server.config in the server
 * directory at construction, on each start and when launch settings change, and status changes are
 * published as subscription events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Servers;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services.LegacyServers;

public class ServerService
{
	/// <summary>
	/// Crashed means the process exited while it was expected to be running; Heartbeat considers
	/// only this state for an automatic restart.
	/// </summary>
	private enum ServerState
	{
		Stopped,
		Running,
		Crashed,
	}

	/// <summary>
	/// Heartbeat keeps restarting a crashed server while at most this many startups fall inside
	/// AutoRestartPeriod.
	/// </summary>
	private const int AutoRestartMaxRetries = 5;
	private static readonly TimeSpan AutoRestartPeriod = TimeSpan.FromMinutes(5);

	private const int MB = 1024 * 1024;
	/// <summary>
	/// Character limit for outputLog; once it is exceeded, only the newest half is kept.
	/// </summary>
	private const int MAX_OUTPUT_LOG = 4096;

	// Exit code that indicates the legacy server is trying to authorize online
	private const int AUTHORIZATION_REQUIRED_CODE = 2;
	// Length of verification code that must be provided by the user
	private const int VERIFICATION_CODE_BYTES = 10;
	// Offset to write verification code for authorization
	private const int AUTHORIZATION_FILE_OFFSET = 547;
	// Filename in server directory to writing verification code 
	private const string AUTHORIZATION_FILE = "netw.exp";

	private readonly ILogger<ServerService> logger;
	private readonly Win32JobObject jobObject;
	private readonly HotChocolate.Subscriptions.ITopicEventSender eventSender;

	private readonly object syncLock = new();
	/// <summary>
	/// UTC time of each start attempt, including attempts that failed to launch, used to count
	/// recent restarts.
	/// </summary>
	private readonly List<DateTime> startupDates = new();
	/// <summary>
	/// Measures the wall time between heartbeats, which is the denominator of the CPU percentage.
	/// </summary>
	private readonly Stopwatch lastChecked = new();

	private ServerState state;
	private Process process;
	/// <summary>
	/// Total CPU time of the process at the previous heartbeat; reset to zero on each start because
	/// a new process begins at zero.
	/// </summary>
	private TimeSpan previousCpu;
	private string semaphoreName;
	private string httpClientUri;

	private readonly StringBuilder outputLog = new();

	public List<ResourceUsage> WorkingSetHistory { get; set; } = new();
	public List<ResourceUsage> MemoryHistory { get; set; } = new();
	public List<ResourceUsage> CpuPercentHistory { get; set; } = new();

	public ServerService(LegacyServer config, ILogger<ServerService> logger, Win32JobObject jobObject, HotChocolate.Subscriptions.ITopicEventSender eventSender)
	{
		this.logger = logger;
		this.jobObject = jobObject;
		this.eventSender = eventSender;

		Id = config.Id;
		Directory = config.Directory;
		Application = config.Application;
		FmtFile = config.Fmt;
		ParFile = config.Par;
		DllFile = config.Dll;
		LegacyClientPort = config.Port;
		ShutdownTimeout = config.ShutdownTimeout;
		Startup = GetStartup(config.Startup);
		httpClientUri = config.Url;
		// Reads server.config now, so ServerNumber is known before any start and the manager's
		// lookups by number can find this server.
		LoadConfig();
	}

	public string Id { get; private set; }
	public string Directory { get; private set; }
	public string Application { get; private set; }
	public string FmtFile { get; private set; }
	public string ParFile { get; private set; }
	public string DllFile { get; private set; }
	public int LegacyClientPort { get; private set; }
	public int ShutdownTimeout { get; private set; }
	public int? ServerNumber { get; private set; }
	public int? HttpPort { get; private set; }
	public string WebServerUri { get; private set; }
	public long WorkingSet { get; private set; }
	public long PeakWorkingSet { get; private set; }
	public long Memory { get; private set; }
	public int CpuPercent { get; private set; }
	public string AuthorizationCode { get; private set; }
	public bool RequiresAuthorization { get; private set; }
	public LegacyServerStartup Startup { get; private set; }
	/// <summary>
	/// True from a successful launch until Stop or the Exited handler clears the process.
	/// </summary>
	public bool IsRunning => process != null;

	public Uri HttpUri
	{
		get
		{
			if (!string.IsNullOrEmpty(httpClientUri))
			{
				return new Uri(httpClientUri);
			}
			if (HttpPort is int value)
			{
				return new Uri(FormattableString.Invariant($"http://localhost:{value}/"));
			}
			return null;
		}
	}

	public void Start()
	{
		lock (syncLock)
		{
			if (state == ServerState.Running)
			{
				return;
			}
			// A disabled server is put into Stopped, so a pending crash is not retried by
			// Heartbeat.
			if (Startup == LegacyServerStartup.Disabled)
			{
				state = ServerState.Stopped;
				return;
			}

			ClearHistory();
			// Config is reread on every start, so edits to server.config take effect without
			// rebuilding the service.
			LoadConfig();

			ProcessStartInfo startInfo = GetStartInfo();
			if (startInfo == null)
			{
				// With incomplete settings, no start date is recorded and the state is left
				// unchanged.
				return;
			}

			Process proc = new()
			{
				StartInfo = startInfo,
				EnableRaisingEvents = true
			};
			// Standard output and standard error share one handler, so both go into the same log.
			proc.OutputDataReceived += Proc_OutputDataReceived;
			proc.ErrorDataReceived += Proc_OutputDataReceived;
			proc.Exited += Proc_Exited;

			// Recorded before launching, so a failed launch still counts toward the restart limit.
			startupDates.Add(DateTime.UtcNow);
			logger.LogInformation(
				"Starting the server at {StartTime}", DateTime.Now);
			outputLog.AppendFormat("Starting the server at {0}\n", DateTime.Now);
			try
			{
				proc.Start();
				proc.BeginErrorReadLine();
				proc.BeginOutputReadLine();
				// Asynchronous reading begins only after Start succeeds; the process is then added
				// to the shared job object.
				jobObject.AddProcess(proc);
			}
			catch (Exception e)
			{
				logger.LogError("Error while trying to start server:\n{Exception}", e);
				outputLog.AppendFormat("Error while trying to start server:\n{0}\n", e);
				// On failure the state is not set to Running, so a Crashed server stays Crashed
				// and the next heartbeat tries again until the retry limit is reached.
				return;
			}

			// The process and the Running state are set together under the lock, and only after
			// the launch has succeeded.
			process = proc;
			state = ServerState.Running;
			previousCpu = TimeSpan.Zero;
			lastChecked.Restart();

			SendStatusEvent();
		}
	}

	private void ClearHistory()
	{
		CpuPercentHistory.Clear();
		MemoryHistory.Clear();
		WorkingSetHistory.Clear();
	}

	private void Proc_Exited(object sender, EventArgs e)
	{
		Process proc = (Process)sender;
		lock (syncLock)
		{
			// Only an exit of the current process while Running counts as a crash. Stop clears the
			// state and the process first, so an exit that Stop caused, or an exit of a replaced
			// process, is only logged.
			if (sender == process && state == ServerState.Running)
			{
				state = ServerState.Crashed;
				// Exit code 2 marks a server waiting for online authorization, which Heartbeat
				// will not restart.
				RequiresAuthorization = proc.ExitCode == AUTHORIZATION_REQUIRED_CODE;
			}
			outputLog.AppendFormat("Process exited at {0} with code {1}\n", proc.ExitTime, proc.ExitCode);
			if (sender == process)
			{
				process = null;
			}
		}
		// Sent outside the lock; it reports IsRunning false once the current process has been
		// cleared.
		SendStatusEvent();
		logger.LogInformation(
			"Process exited at {Time} with code {Code}", proc.ExitTime, proc.ExitCode);
	}

	private void Proc_OutputDataReceived(object sender, DataReceivedEventArgs e)
	{
		if (string.IsNullOrEmpty(e.Data))
		{
			return;
		}
		// Handling progress byte "\r"
		var message = e.Data.Replace("\0", "").Trim();
		if (message == "")
		{
			return;
		}
		logger.LogInformation(message);

		lock (syncLock)
		{
			// A line such as "Authorization Code: [AB12cd]" stores AB12cd; the whole line must
			// match, so any extra text before or after leaves the code unchanged.
			Match extractCode = Regex.Match(message, @"^Authorization Code: \[([A-Z0-9a-z]+)\]$");
			if (extractCode.Success)
			{
				AuthorizationCode = extractCode.Groups[1].Value;
			}

			outputLog.AppendLine(message);
			// Example: at 4100 characters, Remove keeps the last 2048, and the 12-character marker
			// is put in front, giving 2060.
			if (outputLog.Length > MAX_OUTPUT_LOG)
			{
				outputLog.Remove(0, outputLog.Length - MAX_OUTPUT_LOG / 2);
				outputLog.Insert(0, "[TRUNCATED]\n");
			}
		}
	}

	public void Heartbeat()
	{
		lock (syncLock)
		{
			if (state == ServerState.Running)
			{
				TimeSpan elapsedTime = lastChecked.Elapsed;
				lastChecked.Restart();

				TimeSpan runnerTotalCpu = TimeSpan.Zero;
				try
				{
					// Once the process has exited, these reads throw InvalidOperationException,
					// and the sizes keep their previous values.
					runnerTotalCpu = process.TotalProcessorTime;
					// Sizes are stored in whole megabytes; integer division drops the remainder,
					// so 1.5 MB reads as 1.
					Memory = process.VirtualMemorySize64 / MB;
					WorkingSet = process.WorkingSet64 / MB;
					PeakWorkingSet = process.PeakWorkingSet64 / MB;
				}
				catch (InvalidOperationException)
				{
				}
				// This is the CPU share of the whole machine over the interval: 2,000 ms of CPU in
				// 5,000 ms on 4 processors gives 2000*100/(5000*4) = 10.
				double cpuUsed = (runnerTotalCpu - previousCpu).TotalMilliseconds * 100 /
					(elapsedTime.TotalMilliseconds * Environment.ProcessorCount);
				CpuPercent = (int)Math.Round(cpuUsed);

				previousCpu = runnerTotalCpu;
				var date = DateTime.Now;
				MemoryHistory.Add(new ResourceUsage(date, Memory));
				WorkingSetHistory.Add(new ResourceUsage(date, WorkingSet));
				CpuPercentHistory.Add(new ResourceUsage(date, CpuPercent));
			}
			else if (state == ServerState.Crashed)
			{
				// Crashed recently, should it be automatically restarted?
				DateTime cutOff = DateTime.UtcNow - AutoRestartPeriod;
				// Count the startups that have happened recently
				int recentCrashes = startupDates.Where(t => t >= cutOff).Count();

				// Authorization is checked first, so a server waiting for it stops without
				// touching the startup history.
				if (RequiresAuthorization)
				{
					logger.LogDebug("Server requires authorization and will not automatically restart");
					state = ServerState.Stopped;
					return;
				}

				// recentCrashes includes the startup that just crashed. With six startups in the
				// last five minutes, the server is left stopped, and the history is cleared so a
				// later manual start begins a fresh count.
				if (recentCrashes > AutoRestartMaxRetries)
				{
					logger.LogDebug("Server has reached automatic restart limit");
					startupDates.Clear();
					state = ServerState.Stopped;
					return;
				}

				logger.LogDebug("Automatically restarting");
				// Start takes syncLock again on the same thread, which the reentrant lock allows,
				// and records a new startup date.
				Start();
			}
		}
	}

	public void Stop()
	{
		// Off Windows the named semaphore cannot be opened, so the process is killed below.
		ServerState oldState;
		Process proc;
		string oldSemaphoreName;
		// The fields are swapped out under the lock, so Proc_Exited sees Stopped and a null
		// process and does not treat the coming exit as a crash.
		lock (syncLock)
		{
			oldState = state;
			proc = process;
			oldSemaphoreName = semaphoreName;
			state = ServerState.Stopped;
			process = null;
			Memory = WorkingSet = PeakWorkingSet = CpuPercent = 0;
			lastChecked.Stop();
		}
		if (proc != null)
		{
			// server semaphore should shut down the process automatically
			bool processSignalled = false;
			try
			{
				// Releasing the named semaphore that the process received through --semaphore asks
				// it to shut down; if the semaphore is missing or opening it fails, the process is
				// killed at once.
				if (oldSemaphoreName != null && Semaphore.TryOpenExisting(oldSemaphoreName, out var semaphore))
				{
					using (semaphore)
					{
						semaphore.Release();
					}
					processSignalled = true;
				}
			}
			catch (Exception)
			{
			}
			// ShutdownTimeout is in milliseconds; a process still running after that is killed.
			if (!processSignalled || !proc.WaitForExit(ShutdownTimeout))
			{
				// shut down timed out or semaphore wasn't available, try kill instead
				proc.Kill();
			}

			// A status event is sent only when there was a process to stop.
			SendStatusEvent();
		}
		logger.LogInformation("Stopped the server at {0}", DateTime.Now);
	}

	public void Update(LegacyServer config)
	{
		var newStartup = GetStartup(config.Startup);

		// Only changes to launch settings, or a switch to Disabled, stop a running server; the
		// server is not started again here.
		if (config.Directory != Directory
			|| config.Application != Application
			|| config.Fmt != FmtFile
			|| config.Par != ParFile
			|| config.Dll != DllFile
			|| config.Port != LegacyClientPort
			|| (newStartup != Startup && newStartup == LegacyServerStartup.Disabled))
		{
			lock (syncLock)
			{
				if (state == ServerState.Running)
				{
					// Stop takes syncLock again on the same thread, which the reentrant lock
					// allows.
					Stop();
				}
				Directory = config.Directory;
				Application = config.Application;
				FmtFile = config.Fmt;
				ParFile = config.Par;
				DllFile = config.Dll;
				LegacyClientPort = config.Port;
				Startup = newStartup;
				// Reloads server.config from the possibly new directory, so ServerNumber and
				// HttpPort follow it.
				LoadConfig();
			}
		}
		else
		{
			// A switch between Automatic and Manual, or away from Disabled, only records the new
			// mode.
			Startup = newStartup;
		}

		// These values take effect at the next stop or HTTP lookup without touching the running
		// process.
		Id = config.Id;
		ShutdownTimeout = config.ShutdownTimeout;
		httpClientUri = config.Url;
	}

	public string GetOutput()
	{
		lock (syncLock)
		{
			return outputLog.ToString();
		}
	}

	/// <summary>
	/// Authorize a legacy server by writing the verification code into its
	/// authorization file.
	/// </summary>
	/// <param name="verificationCode">The hexadecimal verification code provided by the user</param>
	public async Task AuthorizeAsync(string verificationCode)
	{
		// Spaces are removed and letters are uppercased, so input like "ab cd ..." is accepted.
		verificationCode = verificationCode.Replace(" ", "").Trim().ToUpper();
		// Ten bytes need exactly twenty hex digits.
		if (verificationCode.Length != 2 * VERIFICATION_CODE_BYTES)
		{
			throw new FormatException("Invalid verification code length");
		}

		byte[] bytes = new byte[VERIFICATION_CODE_BYTES];
		for (int i = 0; i < bytes.Length; i++)
		{
			// Each pair of digits becomes one byte; a bad third pair reports position 4, the index
			// of its first digit.
			if (!byte.TryParse(verificationCode.AsSpan(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bytes[i]))
			{
				throw new FormatException("Invalid value at position " + (i * 2));
			}
		}
		string authFilePath = Path.Combine(Directory, AUTHORIZATION_FILE);

		// FileMode.Open throws if the file is missing; the ten bytes are written starting at the
		// fixed offset.
		using (var file = File.Open(authFilePath, FileMode.Open, FileAccess.Write))
		{
			file.Seek(AUTHORIZATION_FILE_OFFSET, SeekOrigin.Begin);
			await file.WriteAsync(bytes);
		}

		lock (syncLock)
		{
			// The flag is cleared only after the write succeeds; the server is not started here.
			RequiresAuthorization = false;
		}
	}

	private ProcessStartInfo GetStartInfo()
	{
		// Every launch setting must be present; if one is missing, an error is logged and Start
		// returns without launching.
		if (Application == null || Directory == null || FmtFile == null || ParFile == null || DllFile == null)
		{
			logger.LogError("Invalid configuration for server {0}", Id);
			return null;
		}
		// A relative Application path is resolved against Directory, which is also the working
		// directory.
		string fullPath = Path.GetFullPath(Application, Directory);
		var startInfo = new ProcessStartInfo(fullPath)
		{
			WorkingDirectory = Directory,
			RedirectStandardError = true,
			RedirectStandardOutput = true,
			CreateNoWindow = true,
			ErrorDialog = false,
			UseShellExecute = false
		};
		// The name is built from the server id so Stop can find and release this process's
		// semaphore.
		semaphoreName = "solmeren_server_" + Id;
		Collection<string> args = startInfo.ArgumentList;
		args.Add("--fmt");
		args.Add(FmtFile);
		args.Add("--par");
		args.Add(ParFile);
		args.Add("--dll");
		args.Add(DllFile);
		args.Add("--semaphore");
		args.Add(semaphoreName);
		args.Add("--port");
		args.Add(LegacyClientPort.ToString(CultureInfo.InvariantCulture));
		return startInfo;
	}

	private void LoadConfig()
	{
		// These three are cleared first, so values from an earlier directory or file do not
		// survive a failed or partial read.
		ServerNumber = null;
		HttpPort = null;
		AuthorizationCode = null;

		if (Directory == null)
		{
			logger.LogError("No directory specified for server {0}", Id);
			return;
		}

		string configPath = Path.Combine(Directory, "server.config");
		try
		{
			var config = new XmlDocument();
			// A null resolver keeps the XML load from fetching external entities or DTDs.
			config.XmlResolver = null;
			config.Load(configPath);
			// Each value is read from an appSettings add element by its key; a missing key or a
			// non-numeric value leaves the property null.
			XmlNode node = config.SelectSingleNode("/configuration/appSettings/add[@key='legacyServerNumber']/@value");
			if (node != null && int.TryParse(node.Value, out int value))
			{
				ServerNumber = value;
			}
			node = config.SelectSingleNode("/configuration/appSettings/add[@key='httpPort']/@value");
			if (node != null && int.TryParse(node.Value, out value))
			{
				HttpPort = value;
			}
			node = config.SelectSingleNode("/configuration/appSettings/add[@key='webServerUri']/@value");
			if (node != null)
			{
				WebServerUri = node.Value;
			}
		}
		catch (SystemException e)
		{
			logger.LogError("Could not read config file \"{0}\":\r\n{1}", configPath, e.ToString());
		}
	}

	private static LegacyServerStartup GetStartup(string value)
	{
		// Any other string, including null, maps to Manual.
		return value switch
		{
			"Automatic" => LegacyServerStartup.Automatic,
			"Disabled" => LegacyServerStartup.Disabled,
			_ => LegacyServerStartup.Manual,
		};
	}

	private void SendStatusEvent()
	{
		// IsRunning mirrors the process field, so it reads false after Stop or an exit.
		var statusEvent = new GraphQL.Subscriptions.LegacyServers.Models.LegacyServerStatusEvent
		{
			ServerId = Id,
			IsRunning = process != null
		};
		// The event is published on the GetLegacyServersStatus topic without awaiting the send.
		eventSender.SendAsync("GetLegacyServersStatus", statusEvent);
	}
}
