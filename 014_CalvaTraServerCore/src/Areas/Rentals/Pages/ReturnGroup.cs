/*
 * Plain data holder carrying a single return group Id.
 */
namespace CalvaTra.Server.Core.Areas.Rentals.Pages
{
    public class ReturnGroup
    {
        public string ReturnGroupId { get; set; }
    }
}
