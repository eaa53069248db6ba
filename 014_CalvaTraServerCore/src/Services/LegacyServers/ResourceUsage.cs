/*
 * Holds one dated long reading; ServerService keeps lists of these as memory, working-set and CPU
 * history.
 */
using System;

namespace CalvaTra.Server.Core.Services.LegacyServers;

public class ResourceUsage
{
	public ResourceUsage()
	{

	}

	public ResourceUsage(DateTime date, long usage)
	{
		Date = date;
		Usage = usage;
	}

	public DateTime Date { get; set; }
	public long Usage { get; set; }
}
