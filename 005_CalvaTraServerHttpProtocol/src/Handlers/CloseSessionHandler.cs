/*
 * Hands the current session to Sessions.CloseSession and answers with a bare 200 status.
 */
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class CloseSessionHandler
        : SessionHandler
	{
		protected override void Process(Session session, ServerRequest request)
		{
			Sessions.CloseSession(session);
			request.Send(200);
		}
	}
}
