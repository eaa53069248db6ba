/*
 * Keeps one in-memory ServerService for each legacy server row in the database, and keeps that
 * list in step with create, update and delete calls that first write the row through a fresh
 * ApplicationDbContext scope. The constructor reads every row once and builds each service with
 * one shared job object and event sender; services added later get the same ones. The list is
 * guarded by locking on itself. Bulk start, stop and heartbeat calls create one thread-pool task
 * per server while holding the lock and wait for them outside it. A separately loaded map from
 * company id to server number lets callers find a server by company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Data;
using CalvaTra.Server.Core.Data.Models.Servers;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace CalvaTra.Server.Core.Services.LegacyServers;

public class ServerManagerService
{
	/// <summary>
	/// Every ServerService this manager creates gets this same job object, so each launched process
	/// is added to one job.
	/// </summary>
	private readonly Win32JobObject jobObject = new("SOLMEREN_SERVER");
	private readonly IHost host;
	private readonly ILoggerFactory loggerFactory;
	private readonly HotChocolate.Subscriptions.ITopicEventSender eventSender;
	private readonly List<ServerService> services = new();
	/// <summary>
	/// LoadCompanyConfiguration replaces this map as a whole rather than editing it, and volatile
	/// makes a reader see either the old or the new dictionary. It maps company id to legacy server
	/// number.
	/// </summary>
	private volatile IReadOnlyDictionary<string, int> companyToLegacyServers;

	public ServerManagerService(IHost host, ILoggerFactory loggerFactory, HotChocolate.Subscriptions.ITopicEventSender eventSender)
	{
		this.host = host;
		this.loggerFactory = loggerFactory;
		this.eventSender = eventSender;

		using IServiceScope scope = host.Services.CreateScope();
		ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
		// Rows are read untracked because each is only copied into a ServerService; later edits go
		// through UpdateAsync.
		var configs = context.LegacyServers.AsNoTracking().ToList();
		foreach (var config in configs)
		{
			services.Add(new ServerService(config, loggerFactory.CreateLogger<ServerService>(), jobObject, eventSender));
		}

		CompaniesService companies = scope.ServiceProvider.GetRequiredService<CompaniesService>();
		LoadCompanyConfiguration(companies);
	}

	public async Task StartAllAsync()
	{
		List<Task> tasks;
		lock (services)
		{
			// Only servers marked Automatic are started here; Manual ones wait for an explicit
			// Start.
			tasks = services.Where(s => s.Startup == LegacyServerStartup.Automatic).Select((s) => Task.Factory.StartNew(() => s.Start())).ToList();
		}
		await Task.WhenAll(tasks);
	}

	public Task StopAllAsync()
	{
		lock (services)
		{
			// The tasks are created under the lock, which fixes the set of servers, but the
			// returned task completes after the lock has been released.
			return Task.WhenAll(services.Select((s) => Task.Factory.StartNew(() => s.Stop())));
		}
	}

	public async Task<LegacyServer> CreateAsync(LegacyServer config)
	{
		LegacyServer newConfig;
		ServerService newService;

		using (IServiceScope scope = host.Services.CreateScope())
		{
			ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

			// Any id the caller supplied is replaced, so the new row gets a fresh GUID string.
			config.Id = Guid.NewGuid().ToString();
			context.LegacyServers.Add(config);
			await context.SaveChangesAsync();

			// The row is read back through the same context, so the service is built from the
			// saved entity.
			newConfig = await GetByIdAsync(context, config.Id);
		}

		newService = new ServerService(newConfig, loggerFactory.CreateLogger<ServerService>(), jobObject, eventSender);
		lock (services)
		{
			services.Add(newService);
		}
		return newConfig;
	}

	public async Task<List<LegacyServer>> GetAllAsync()
	{
		using IServiceScope scope = host.Services.CreateScope();
		ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

		var servers = await context.LegacyServers.AsNoTracking().ToListAsync();
		return servers;
	}

	public async Task<LegacyServer> GetByIdAsync(string id)
	{
		using IServiceScope scope = host.Services.CreateScope();
		ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();

		var config = await GetByIdAsync(context, id);

		return config;
	}

	private Task<LegacyServer> GetByIdAsync(ApplicationDbContext context, string id)
	{
		return context.LegacyServers.FirstOrDefaultAsync(s => s.Id == id);
	}

	public async Task DeleteAsync(string id)
	{
		LegacyServer config;
		ServerService service;

		using (IServiceScope scope = host.Services.CreateScope())
		{
			ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			config = await GetByIdAsync(context, id);

			// An unknown id gives a null config here, and there is then nothing to remove.
			if (config == null)
			{
				return;
			}
			context.Remove(config);
			await context.SaveChangesAsync();
		}

		lock (services)
		{
			// Find returns null when no service has this id; Remove(null) then removes nothing,
			// and the null check below skips the stop.
			service = services.Find(s => s.Id == config.Id);
			services.Remove(service);
		}

		// Stopping runs outside the lock because Stop can wait up to the server's shutdown timeout
		// before it kills the process.
		if (service != null)
		{
			service.Stop();
		}
	}

	public async Task<LegacyServer> UpdateAsync(LegacyServer config)
	{
		using (IServiceScope scope = host.Services.CreateScope())
		{
			ApplicationDbContext context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
			// Update attaches the given object and marks it modified, so the whole row is written
			// from it.
			context.Update(config);
			await context.SaveChangesAsync();
		}
		lock (services)
		{
			var service = services.Find(s => s.Id == config.Id);
			// The service applies the new settings itself and stops its process if launch settings
			// changed; a missing service is skipped.
			service?.Update(config);
		}
		return config;
	}

	public ServerService GetRequiredService(string id)
	{
		lock (services)
		{
			return services.Find(s => s.Id == id);
		}
	}

	public ServerService GetLegacyService(int serverNumber)
	{
		lock (services)
		{
			// SingleOrDefault returns null when no server reports this number and throws if two
			// servers report the same one.
			return services.SingleOrDefault(s => s.ServerNumber == serverNumber);
		}
	}

	public ServerService GetLegacyService(string companyId)
	{
		// An unknown company id returns null, and so does a known company whose number matches no
		// loaded server.
		if (companyToLegacyServers.TryGetValue(companyId, out var serverNumber))
		{
			return GetLegacyService(serverNumber);
		}
		return null;
	}

	public void Heartbeat()
	{
		Task heartbeats;
		lock (services)
		{
			heartbeats = Task.WhenAll(services.Select((s) => Task.Factory.StartNew(() => s.Heartbeat())));
		}
		// Blocks the caller until every server's heartbeat has finished.
		heartbeats.Wait();
	}

	public void LoadCompanyConfiguration(CompaniesService companies)
	{
		// ToDictionary throws on a repeated company id, and the previous map then stays in place.
		companyToLegacyServers = companies.Get(false).ToDictionary(c => c.Id, c => c.LegacyServerNumber);
	}
}
