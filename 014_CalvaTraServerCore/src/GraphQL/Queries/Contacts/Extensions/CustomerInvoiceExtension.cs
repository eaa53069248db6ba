/*
 * Attaches an extension class to the CustomerSalesStatistic GraphQL object type; it declares no
 * resolvers.
 */
using CalvaTra.Server.Core.GraphQL.Queries.Contacts.Models;
using HotChocolate;
using HotChocolate.Types;
using Microsoft.EntityFrameworkCore;
using CalvaTra.Server.Core.GraphQL.Queries.Contacts.Dataloaders;
using CalvaTra.Server.Core.Services;

namespace CalvaTra.Server.Core.GraphQL.Queries.Contacts.Extensions {
   /// <summary>
   /// Any public method added to this class becomes a field of CustomerSalesStatistic.
   /// </summary>
   [ExtendObjectType(typeof(CustomerSalesStatistic))]
   public class CustomerInvoiceExtension {

   }
}
