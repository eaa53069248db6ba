/*
 * Holds one configuration entry as a string Id and a string Value.
 */
namespace CalvaTra.Server.Core.Data.AppConfiguration
{
    public class DbConfigValue
    {
        public string Id { get; set; }
        public string Value { get; set; }
    }
}
