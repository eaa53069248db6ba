/*
 * Posts a notification naming an action, a table and a record id, tagged with the id taken from
 * the acting user's credential.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Notifications : RequestsBase
    {
        public void Send(IUser user, string action, string table, string id)
        {
            Request newRequest = CreateNewRequest(user, "/api/notifications");
            newRequest.SetProperty("body.action", action);
            newRequest.SetProperty("body.table", table);
            newRequest.SetProperty("body.id", id);
            // Reads the Id column of the user's UserCredential entry as text; that entry must be
            // an ITable<UserField> or the cast throws.
            newRequest.SetProperty("body.username", ((ITable<UserField>)user["UserCredential"])["Id"].Value.ToString());
            newRequest.Send("POST", "body");
        }
    }
}
