/*
 * Carries the company's setup details to GraphQL: its name, contact channels, a free-text address,
 * optional coordinates, and its zip code both as an id and as the loaded ZipCode record.
 */
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.Server.Core.GraphQL.Queries.Setup.Models
{
    /// <summary>The company's name, address and contact details from its system setup.</summary>
    public class CompanyInfo
    {
        public string Address { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public decimal? Lattitude { get; set; }
        public decimal? Longitude { get; set; }
        public string Name { get; set; }
        public string PhoneNumber { get; set; }
        public string Website { get; set; }
        public ZipCode ZipCode { get; set; }
        public string ZipCodeId { get; set; }
    }
}
