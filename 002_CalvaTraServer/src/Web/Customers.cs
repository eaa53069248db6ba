/*
 * Deletes one customer by sending a bodiless DELETE to /api/customers/ followed by the id.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Customers : RequestsBase
    {
        public void Delete(IUser user, string customerId)
        {
            CreateNewRequest(user, $"/api/customers/{customerId}").Send("DELETE");
        }
    }
}
