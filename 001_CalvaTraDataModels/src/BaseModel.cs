/*
 * Shared base types for stored entities. BaseModelFields holds audit timestamps and a row version,
 * BaseModel adds a string Id, and BaseNamedModel adds a name and notes. Attributes decide what
 * JSON serialization and the GraphQL schema expose.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using HotChocolate;
using HotChocolate.Data;
using Newtonsoft.Json;

namespace CalvaTra.DataModels
{

  public class BaseModel : BaseModelFields
  {
    /// <summary>
    /// Defaults to an empty string, not null. IsProjected(true) keeps it in GraphQL projections
    /// even when a query does not select it.
    /// </summary>
    [Required] [IsProjected(true)] public string Id { get; set; } = string.Empty;
  }

  public class BaseModelFields
  {
    [JsonIgnore] [Required] public DateTime Added { get; set; }
    [JsonIgnore] public DateTime Updated { get; set; }
    /// <summary>
    /// [Timestamp] marks this as the optimistic-concurrency row version; it is hidden from both
    /// JSON and GraphQL.
    /// </summary>
    [GraphQLIgnore]
    [JsonIgnore]
    [Timestamp]
    [DisplayName("Row Version")]
    public byte[] RowVersion { get; set; }
  }

  public class BaseNamedModel : BaseModel
  {
    /// <summary>
    /// Declared non-null in the GraphQL schema even though the property itself has no default
    /// value.
    /// </summary>
    [GraphQLNonNullType] public string Name { get; set; }
    public string Notes { get; set; }
  }
}
