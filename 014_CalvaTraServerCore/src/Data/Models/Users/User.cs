using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.AspNetCore.Identity;

namespace CalvaTra.Server.Core.Data.Models.Users
{
    public class User : IdentityUser
    {
        /// <summary>
        /// The legacy server whose users' list this user was imported from, if any.
        /// </summary>
        public int? OwnedByLegacyServer { get; set; }
        public string DefaultCompanyId { get; set; }
        public string LicenseKeyId { get; set; }

        public virtual ICollection<IdentityUserClaim<string>> Claims { get; set; }

        [NotMapped]
        public IEnumerable<string> RoleNames { get; set; } = new List<string>();
    }
}
