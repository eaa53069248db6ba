using System;

namespace CalvaTra.Server.Core.Services.Configuration
{

    /// <summary>
    ///     The config key defines the keys in the json document to be serialized / deserialized.
    /// </summary>
    public interface IConfigKey
    {
        /// <summary>
        ///     The outer key of the json
        /// </summary>
        public string Module { get; }

        /// <summary>
        ///  the sub key of the json. The optional ID marks the collection to serilize into 
        /// </summary>
        public string Namespace { get; }

        /// <summary>
        ///     Optional Id, which is used as the key in the json objects collection
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        ///     The optional key of the json objects collection. If null, the value is a single record
        /// </summary>
        public string Key { get; }


        /// <summary>
        /// Default implementation returns null; only keys that override it supply a type for
        /// deserialization.
        /// </summary>
        public Type Type => null;
    }
}
