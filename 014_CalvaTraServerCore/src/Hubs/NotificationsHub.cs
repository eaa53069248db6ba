using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace CalvaTra.Server.Core.Hubs
{
    /// <summary>
    /// A changed record: its key names and values, and the event that changed it.
    /// </summary>
    public class RecordChange
    {
        public List<(string, object)> Id { get; set; }
        public string EventId { get; set; }
    }

    /// <summary>
    /// Tells the connected browsers which records changed. Services resolve it from DI, so the
    /// message goes out through the hub context rather than through the hub's own connection.
    /// </summary>
    public class NotificationsHub : Hub
    {
        private readonly IHubContext<NotificationsHub> hubContext;

        public NotificationsHub(IHubContext<NotificationsHub> hubContext)
        {
            this.hubContext = hubContext;
        }

        public Task RecordsChanged(List<RecordChange> changes)
        {
            var payload = new List<object>();
            foreach (var change in changes)
            {
                var id = new Dictionary<string, object>();
                foreach (var (key, value) in change.Id ?? new List<(string, object)>())
                {
                    id[key] = value;
                }
                payload.Add(new { Id = id, change.EventId });
            }
            return hubContext.Clients.All.SendAsync("RecordsChanged", payload);
        }
    }
}
