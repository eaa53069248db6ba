/*
 * Holds the settings for one legacy server on top of BaseNamedModel. DisplayName attributes give
 * display labels to some properties, and the unlabeled ones show under their property names.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels
{
    public class LegacyServer : BaseNamedModel
    {
        [DisplayName("FMT")]
        public string Fmt { get; set; }
        [DisplayName("PAR")]
        public string Par { get; set; }
        [DisplayName("DLL")]
        public string Dll { get; set; }
        /// <summary>
        /// The label calls this the legacy client port, though the property is just named Port.
        /// </summary>
        [DisplayName("Legacy Client Port")]
        public int Port { get; set; }
        public string Directory { get; set; }
        [DisplayName("HTTP Client URL")]
        public string Url { get; set; }
        public string Application { get; set; }
        [DisplayName("Shutdown Timeout")]
        public int ShutdownTimeout { get; set; }
        public string Startup { get; set; }
    }
}
