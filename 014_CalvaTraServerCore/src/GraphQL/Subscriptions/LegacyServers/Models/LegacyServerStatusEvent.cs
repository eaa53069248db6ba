namespace CalvaTra.Server.Core.GraphQL.Subscriptions.LegacyServers.Models
{
    /// <summary>A legacy server started or stopped.</summary>
    public class LegacyServerStatusEvent
    {
        public string ServerId { get; set; }
        public bool IsRunning { get; set; }
    }
}
