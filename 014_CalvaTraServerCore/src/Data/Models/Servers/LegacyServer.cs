namespace CalvaTra.Server.Core.Data.Models.Servers
{
    /// <summary>
    /// The data model's legacy server, with the server's number, which the companies refer to.
    /// </summary>
    public class LegacyServer : CalvaTra.DataModels.LegacyServer
    {
        public int Number { get; set; }
    }
}
