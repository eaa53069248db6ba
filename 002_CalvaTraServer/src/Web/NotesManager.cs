/*
 * Reads transaction notes, and gets an authed redirect to the notes page, both keyed by table
 * name, transaction id and group in a query string.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class NotesManager : AuthedRedirects
    {
        public void GetLines(IUser user, string tableName, string transactionId, string group)
        {
            // Same query as GetNotesUrl, but sent as a GET against the /api route.
            CreateNewRequest(user, $"/api/transactionnotes?tableName={tableName}&transactionId={transactionId}&group={group}").Send("GET", "body");
        }

        public void GetNotesUrl(IUser user, string username, string tableName, string transactionId, string group)
        {
            // The endpoint is left empty, so this posts to /api/authedredirects with the notes
            // page path as url.
            PostNewRequest(user, username, $"/transactionnotes?tableName={tableName}&transactionId={transactionId}&group={group}");
        }
    }
}
