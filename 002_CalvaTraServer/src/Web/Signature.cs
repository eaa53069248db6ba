/*
 * Posts a form id, under the body key FormId with a capital F, to the signature endpoint.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Signature : RequestsBase
    {
        public void Send(IUser user, string formId)
        {
            Request newRequest = CreateNewRequest(user, "/api/signature");
            newRequest.SetProperty("body.FormId", formId);
            newRequest.Send("POST", "body");
        }
    }
}
