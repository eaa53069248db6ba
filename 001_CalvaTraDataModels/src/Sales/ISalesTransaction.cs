using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Salespeople;
using HotChocolate.Types;

namespace CalvaTra.DataModels.Sales
{
    /// <summary>
    /// Exposed to GraphQL as "SalesTransaction"; CustomerId is nullable as on Invoice and WorkOrder
    /// (the schema needs the implementations to match it), and salesperson and ship-to are optional.
    /// </summary>
    [InterfaceType("SalesTransaction")]
    public interface ISalesTransaction
    {
        long Id { get; set; }
        string? CustomerId { get; set; }
        /// <summary>
        /// Each navigation property is nullable and pairs with the id above it, so it may be
        /// unloaded while the id is set.
        /// </summary>
        Customer? Customer { get; set; }
        string? SalespersonId { get; set; }
        Salesperson? Salesperson { get; set; }
        string? ShipToNameId { get; set; }
        Name? ShipToName { get; set; }
    }
}
