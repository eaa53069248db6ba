/*
 * Holds a postal address and builds display text from it. CompleteAddress stacks the non-blank
 * attention and street lines, then ends with the city, the state and the code from
 * PostalCodeIdResolved.
 */
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace CalvaTra.DataModels.Contacts
{
    public class Address : BaseModel
    {
        [DisplayName("Line 1")]
        public string Line1 { get; set; }

        [DisplayName("Line 2")]
        public string Line2 { get; set; }

        public string Attention { get; set; }

       [DisplayName("Postal Code")]
        public string PostalCodeIdResolved { get
            {
                if (!string.IsNullOrWhiteSpace(PostalExt))
                {
                    return PostalCodeId + "-"+PostalExt;
                }
                return  PostalCodeId;
            }
        }

        public string CompleteAddress
        {
            get
            {
                var ret = new StringBuilder();
                // Whitespace-only parts are skipped, and each kept line ends with a newline.
                if (!string.IsNullOrWhiteSpace(Attention))
                {
                    ret.AppendLine(Attention);
                }
                if (!string.IsNullOrWhiteSpace(Line1))
                {
                    ret.AppendLine(Line1);

                }
                if (!string.IsNullOrWhiteSpace(Line2))
                {
                    ret.AppendLine(Line2);
                }
                // The final line needs the PostalCode object itself, not just PostalCodeId;
                // without it the text ends after the street lines, or is empty.
                if (PostalCode != null)
                {
                    ret.Append(PostalCode.City + " " + PostalCode.State + " " + PostalCodeIdResolved);
                }
                return ret.ToString();
            }
        }

        [DisplayName("Postal Code Extension")]
        public string PostalExt { get; set; }

        public string MAK { get; set; }


        public PostalCode PostalCode { get; set; }

        public string PostalCodeId { get; set; }

        [DisplayName("School District")]
        public Contact SchoolDistrict { get; set; }
        public string SchoolDistrictId { get; set; }
    }
}
