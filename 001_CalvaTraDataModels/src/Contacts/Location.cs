/*
 * Models a location that points to a customer, a name, a vendor and an employee through id and
 * navigation pairs. It also holds a house number, street, postal code reference and extension,
 * plus NetTopologySuite coordinates and verifications. Two read-only properties build display text
 * from these values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NetTopologySuite.Geometries;

namespace CalvaTra.DataModels.Contacts
{
    public class Location : BaseModel
    {
        public string CustomerId { get; set; }

        public Customer Customer { get; set; }

        public string NameId { get; set; }

        public Name Name { get; set; }

        public string VendorId { get; set; }

        public Vendor Vendor { get; set; }

        public string EmployeeId { get; set; }

        public Employee Employee { get; set; }

        #nullable enable
        public string? HouseNumber { get; set; }

        public string? Street { get; set; }

        public int? PostalCodeId { get; set; }

        public PostalCode? PostalCode { get; set; }

        public string? PostalExt { get; set; }
        #nullable restore

        /// <summary>
        /// Joins the postal code and extension with a dash when PostalExt is not blank, so code
        /// 12345 with extension 6789 gives 12345-6789. With PostalCode null, the missing code
        /// concatenates as empty, giving -6789. With a blank extension, the bare code, or null, is
        /// returned.
        /// </summary>
        public string PostalCodeIdResolved
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(PostalExt))
                {
                    return PostalCode?.Code + '-' + PostalExt;
                }

                return PostalCode?.Code;
            }
        }

        /// <summary>
        /// Builds up to two lines. The first is house number and street, trimmed so that a null
        /// HouseNumber leaves just the street, and it ends with a newline. The second is city,
        /// state and the resolved code, added when PostalCode is set. With neither present the
        /// result is empty, and a street without a postal code ends in a newline.
        /// </summary>
        public string CompleteAddress
        {
            get
            {
                var address = new StringBuilder();

                if (!string.IsNullOrWhiteSpace(Street))
                {
                    address.AppendLine((HouseNumber + ' ' + Street).Trim());
                }

                if (PostalCode != null)
                {
                    address.Append(PostalCode.City + ' ' + PostalCode.State + ' ' +  PostalCodeIdResolved);
                }

                return address.ToString();
            }
        }

        public Point? Coordinates { get; set; }

        /// <summary>
        /// Starts as an empty list, so items can be added without a null check.
        /// </summary>
        public List<Verification> Verifications { get; set; } = new List<Verification>();
    }
}
