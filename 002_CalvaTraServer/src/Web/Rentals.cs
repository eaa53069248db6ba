/*
 * Gets an authed redirect to the rental scheduler for a customer, or fetches rental invoicing data
 * by rental number.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Rentals : AuthedRedirects
    {
        public void GetNewRentalUrl(IUser user, string username, string customerId)
        {
            // The endpoint is left empty, so this posts to /api/authedredirects with the scheduler
            // path as url.
            PostNewRequest(user, username, $"/rentals/scheduler?customerId={customerId}");
        }

        public void GetRental(IUser user, string rentalNumber)
        {
            CreateNewRequest(user, $"/api/rentals/invoicing/fromNumber/{rentalNumber}").Send("GET", "body");
        }
    }
}
