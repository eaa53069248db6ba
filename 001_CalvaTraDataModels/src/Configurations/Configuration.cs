/*
 * One configuration entry, found by module, namespace and key, with its value stored as text in a
 * jsonb column.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace CalvaTra.DataModels.Configurations
{
    public class Configuration : BaseModel
    {
        public string Module { get; set; } = string.Empty;
        public string Namespace { get; set; } = string.Empty;
        public string Key { get; set; } = string.Empty;

        [Column(TypeName = "jsonb")]
        public string Value { get; set; } = string.Empty;
    }
}
