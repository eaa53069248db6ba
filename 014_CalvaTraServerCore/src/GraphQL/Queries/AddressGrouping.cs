/*
 * Extends PointOfInterest with an Address tuple that pairs a free-text address string with its
 * ZipCode.
 */
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.Server.Core.GraphQL.Queries.Dispatching.Models;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CalvaTra.Server.Core.GraphQL.Queries
{

    public class AddressGrouping : PointOfInterest
    {
        public (string Address, ZipCode Zip) Address { get; set; }
    }
}
