using System;

namespace CalvaTra.Server.Core.Data.Models.Licensing
{
    /// <summary>
    /// A licence key stored in the application database. Keys are read only: nothing here makes one.
    /// </summary>
    public class LicenseKey
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public DateTime Expires { get; set; }
    }
}
