/*
 * Triggers the system setup update endpoint with a bodiless POST, logged only while a debugger is
 * attached.
 */
using System.Diagnostics;
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class SystemSetup : RequestsBase
    {
        public void Update(IUser user)
        {
            Request newRequest = CreateNewRequest(user, "/api/companies/systemSetup/update");
            newRequest.ShouldLog = Debugger.IsAttached;
            newRequest.Send("POST");
        }
    }
}
