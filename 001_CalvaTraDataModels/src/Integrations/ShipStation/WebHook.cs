/*
 * Holds a webhook's resource URL and resource type as strings.
 */
namespace CalvaTra.DataModels.Integrations.ShipStation
{
    public class WebHook
    {
        public string ResourceUrl { get; set; }

        public string ResourceType { get; set; }
    }
}
