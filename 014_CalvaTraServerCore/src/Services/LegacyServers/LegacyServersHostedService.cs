using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services.LegacyServers;

/// <summary>
/// Starts the Automatic legacy servers with the program, samples them (and restarts crashed ones)
/// on a periodic heartbeat, and stops them all when the program stops. The interval is the setting
/// LegacyServers:HeartbeatSeconds.
/// </summary>
public class LegacyServersHostedService : Microsoft.Extensions.Hosting.IHostedService
{
	private readonly ServerManagerService manager;
	private readonly ILogger<LegacyServersHostedService> logger;
	private readonly TimeSpan interval;
	private readonly CancellationTokenSource stopping = new();
	private Task heartbeats = Task.CompletedTask;

	public LegacyServersHostedService(ServerManagerService manager, IConfiguration configuration, ILogger<LegacyServersHostedService> logger)
	{
		this.manager = manager;
		this.logger = logger;
		interval = TimeSpan.FromSeconds(configuration.GetValue("LegacyServers:HeartbeatSeconds", 10));
	}

	public async Task StartAsync(CancellationToken cancellationToken)
	{
		await manager.StartAllAsync();
		heartbeats = Task.Run(RunHeartbeatsAsync);
	}

	private async Task RunHeartbeatsAsync()
	{
		using var timer = new PeriodicTimer(interval);
		try
		{
			while (await timer.WaitForNextTickAsync(stopping.Token))
			{
				try
				{
					manager.Heartbeat();
				}
				catch (Exception e)
				{
					logger.LogError(e, "Legacy server heartbeat failed");
				}
			}
		}
		catch (OperationCanceledException)
		{
		}
	}

	public async Task StopAsync(CancellationToken cancellationToken)
	{
		stopping.Cancel();
		await heartbeats;
		await manager.StopAllAsync();
	}
}
