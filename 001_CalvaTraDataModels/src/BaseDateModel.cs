/*
 * A dated span tied to an owning record of type T whose key has type TId. It carries a type label,
 * start and end dates and an optional weight.
 */
using System;
using HotChocolate;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels
{

  public class BaseDateModel<T, TId> : BaseModel, IBaseDate
  {
    /// <summary>
    /// The owner navigation and its key are hidden from GraphQL, so clients see only the date
    /// fields and the inherited Id.
    /// </summary>
    [GraphQLIgnore]public T Record { get; set; }
    [GraphQLIgnore]public TId RecordId { get; set; }
    public string Type { get; set; }
    public DateTime StartDate { get; set; }
    public DateTime EndDate { get; set; }
    public decimal? Weight { get; set; }
  }

}
