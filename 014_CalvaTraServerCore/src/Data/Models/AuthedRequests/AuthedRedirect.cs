/*
 * Stores one registered redirect: its id, expiry, target URL, owning username and company, and
 * optional data.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using CalvaTra.Server.Core.Data.Models.Companies;
using CalvaTra.Server.Core.Data.Models.Users;

namespace CalvaTra.Server.Core.Data.Models.AuthedRequests
{
    public class AuthedRedirect
    {
        [Required]
        public string Id { get; set; }
        public DateTime Expires { get; set; }
        [Required]
        public string Url { get; set; }
        [Required]
        public string Username { get; set; }
        [Required]
        public string CompanyId { get; set; }
        /// <summary>
        /// The controller stores null, an empty object, or report data for "rest" output here.
        /// </summary>
        public object Data { get; set; }
    }
}
