/*
 * Defines a postal code with an int Id, a required City, the code, country, state and area, and a
 * list of verifications that starts empty. Required makes City fail DataAnnotations validation
 * when it is null, empty or whitespace.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels.Contacts
{
    [DisplayName("Postal Code")]
    public class PostalCode : BaseModelFields
    {
        public int Id { get; set; }

        [Required]
        public string City { get; set; }

        public string Code { get; set; }

        public string Country { get; set; }

        [DisplayName("State / Province")]
        public string State { get; set; }

        [DisplayName("State / Province")]
        public string Area { get; set; }

        public List<Verification> Verifications { get; set; } = new List<Verification>();
    }
}
