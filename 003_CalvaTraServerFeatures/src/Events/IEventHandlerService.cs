/*
 * Declares the events feature, whose descriptor sets AllowMultiple to true.
 */
using System.Threading.Tasks;
using CalvaTra.Events;

namespace CalvaTra.Server.Features.Events;

public interface IEventHandlerService : IFeature
{
    public static IFeatureDescriptor FeatureDescriptor => 
        new FeatureDescriptor("events", "Events", "Subscribe to database events.", 
            "Database Event Handler", true);

    /// <summary>
    /// The default body throws NotImplementedException, so implementers must supply their own
    /// OnEvent.
    /// </summary>
    public Task OnEvent(ServerCoreEvent e)
    {
        throw new System.NotImplementedException();
    }
}
