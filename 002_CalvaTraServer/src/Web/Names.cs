/*
 * Deletes one name record with a bodiless DELETE to /api/names/ plus the id.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Names : RequestsBase
    {
        public void Delete(IUser user, string nameId)
        {
            CreateNewRequest(user, $"/api/names/{nameId}").Send("DELETE");
        }
    }
}
