/*
 * GraphQL interface "BaseDate": a typed start-to-end date range with an optional decimal weight.
 */
using HotChocolate.Types;
using System;

namespace CalvaTra.DataModels
{
    [InterfaceType("BaseDate")]
    public interface IBaseDate
    {
        string Type { get; set; }
        DateTime StartDate { get; set; }
        DateTime EndDate { get; set; }
        decimal? Weight { get; set; }
    }
}
