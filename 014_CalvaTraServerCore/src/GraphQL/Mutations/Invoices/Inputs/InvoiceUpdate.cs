/*
 * Input updating an invoice by Id; Forms carries its form data groups, or null.
 */
using System.Collections.Generic;
using CalvaTra.DataModels.FormTemplates.JsonModels;

namespace CalvaTra.Server.Core.GraphQL.Mutations.Invoices.Inputs
{
    public class InvoiceUpdate
    {
        public long Id { get; set; }
        public List<DataGroup>? Forms { get; set; }
    }
}
