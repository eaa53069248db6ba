/*
 * Asks the server to geocode one record by a bodiless POST to a path built from an endpoint
 * segment and an id.
 */
using System.Diagnostics;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Geocoding : RequestsBase
    {
        public void Update(IUser user, string endpoint, string id)
        {
            Request newRequest = CreateNewRequest(user, $"/api/geocoding/code/{endpoint}/{id}");
            // Logging is on only while a debugger is attached.
            newRequest.ShouldLog = Debugger.IsAttached;
            newRequest.Send("POST");
        }
    }
}
