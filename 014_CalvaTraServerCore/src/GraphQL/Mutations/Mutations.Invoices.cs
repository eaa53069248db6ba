using HotChocolate;
using HotChocolate.Authorization;
using System.Threading.Tasks;
using CalvaTra.Server.Core.Services;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using CalvaTra.Server.Core.GraphQL.Mutations.Invoices.Inputs;
using CalvaTra.DataModels.Invoices;
using System;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.GraphQL.Mutations
{
    public partial class Mutations
    {
        /// <summary>
        /// Updates the specified id.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <param name="factory">The factory.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentException">$"Invoice '{input.Id}' not found."</exception>
        [AuthorizeAttribute(Policy = "InvoicesUpdate")]
        public async Task<Invoice> InvoiceUpdate(InvoiceUpdate input, [Service] CompanyDbFactory factory)
        {
            // get instance of company DB context.
            CompanyDbContext context = factory.CreateDbContext();

            // find invoice.
            Invoice invoice = await context.Invoice.FindAsync(input.Id);

            // Throw error if not found.
            if (invoice is null)
                throw new System.ArgumentException($"Invoice '{input.Id}' not found.");

            // Update invoice item if provided in request.
            if (input.Forms != null)
                invoice.Forms = input.Forms;

            // save changes.
            await context.SaveChangesAsync();

            // return modified object.
            return invoice;
        }
    }
}
