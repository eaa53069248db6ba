/*
 * Named web store identified by a Guid, which sales orders reference.
 */
using System;

namespace CalvaTra.DataModels.SalesOrders
{
    public class WebStore : BaseNamedModel
    {
        public Guid Id { get; set; }
    }
}
