/*
 * Base for handlers that act on a session. The public Process resolves the session id through
 * SessionManager and answers 404 if none is found, then calls the subclass's Process. Passing
 * noSession skips the lookup and hands the subclass a null session, which subclasses must then
 * handle.
 */
using CalvaTra.Server.HttpProtocol;
using Pigeon.Server;
using System.ComponentModel.Composition;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    abstract class SessionHandler
    {
        [Import]
        public SessionManager Sessions { get; private set; }

        public void Process(string sessionId, ServerRequest request, bool noSession = false)
        {
            Session session = null;
            if (!noSession)
            {
                session = Sessions.TryGetSession(sessionId);
                if (session == null)
                {
                    request.SendJson(404, new Data.ErrorData("notfound", "Could not find session"));
                    return;
                }
            }

            Process(session, request);
        }

        protected abstract void Process(Session session, ServerRequest request);
    }
}
