/*
 * Adds JSON body parsing to SessionHandler. Subclasses implement the three-argument Process and
 * receive the parsed body as a JToken. A body that ReadJson returns as null is answered with 400
 * before they run.
 */
using Newtonsoft.Json.Linq;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
    abstract class SessionDataHandler : SessionHandler
    {
        protected abstract void Process(Session session, JToken data, Pigeon.Server.ServerRequest request);

        protected override void Process(Session session, Pigeon.Server.ServerRequest request)
        {
            var data = request.ReadJson();
            if (data == null)
                Error(request);
            else
                Process(session, data, request);
        }

        private void Error(Pigeon.Server.ServerRequest request)
        {
            request.SendJson(400, new Data.ErrorData("invalid", "Invalid data"));
        }
    }
}
