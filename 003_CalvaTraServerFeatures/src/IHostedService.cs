/*
 * Feature contract for components that start with an IHost and stop later.
 */
using Microsoft.Extensions.Hosting;

namespace CalvaTra.Server.Features;

public interface IHostedService : IFeature
{
    void Start(IHost host);
    void Stop();
}
