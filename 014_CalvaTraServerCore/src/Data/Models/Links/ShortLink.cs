/*
 * A stored short link: the path and query it stands for, an optional expiry and the company it
 * belongs to.
 */
using System;

namespace CalvaTra.Server.Core.Data.Models.Links
{
    public class ShortLink
    {
        public string Id { get; set; }
        public string Path { get; set; }
        public string Query { get; set; }
        public DateTime? Expiration { get; set; }
        public string CompanyId { get; set; }
    }
}
