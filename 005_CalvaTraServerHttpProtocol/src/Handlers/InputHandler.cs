/*
 * Forwards client input actions to the session, accepting either one JSON object or an array of
 * them. Each object must deserialize as InputData, whose Action selects the work done in
 * Session.Input. Success is 204, and any rejection is a 400 JSON error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.Composition;
using CalvaTra.Server.Interfaces;
using CalvaTra.Server.HttpProtocol.Data;
using Newtonsoft.Json.Linq;
using Pigeon.Server;

namespace CalvaTra.Server.HttpProtocol.Handlers
{
	[Export]
	class InputHandler
        : SessionDataHandler
	{
		[Import]
		public IInputHandler Input { get; set; }

		protected override void Process(Session session, JToken data, ServerRequest request)
		{
			if (data.Type == JTokenType.Array)
			{
				var array = (JArray)data;
				var actions = new List<Tuple<InputData, JObject>>(array.Count);

				// Every element is validated before any action runs, so one malformed entry
				// rejects the whole batch with nothing applied.
				foreach (var obj in array)
				{
					var dataObj = obj as JObject;
					if (dataObj == null || !Json.TryDeserialize<InputData>(dataObj, out var input))
					{
						request.SendJson(400, new ErrorData("invalid", "Invalid input data"));
						return;
					}
					actions.Add(Tuple.Create(input, dataObj));
				}

				// Actions run in array order. One that Session.Input rejects stops the batch with
				// 400, but the earlier actions have already been applied.
				foreach (var action in actions)
				{
					if (!session.Input(action.Item1.Action, action.Item2))
					{
						request.SendJson(400, new ErrorData("invalid", "The specified action was invalid"));
						return;
					}
				}

				request.Send(204);
			}
			else if (data.Type == JTokenType.Object)
			{
				var obj = (JObject)data;
				InputData input;
				if (!Json.TryDeserialize<InputData>(obj, out input))
				{
					request.SendJson(400, new ErrorData("invalid", "Invalid input data"));
					return;
				}

				if (session.Input(input.Action, obj))
					request.Send(204);
				else
					request.SendJson(400, new ErrorData("invalid", "The specified action was invalid"));
			}
			else
			{
				// Scalars and all other token types are rejected.
				request.SendJson(400, new ErrorData("invalid", "Invalid input data"));
				return;
			}
		}
	}
}
