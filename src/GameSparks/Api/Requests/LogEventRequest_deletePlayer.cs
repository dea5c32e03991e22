/*
 * Builds an event request whose only field is the event key deletePlayer, with no challenge
 * instance id, and turns replies into LogEventResponse objects.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_deletePlayer : GSTypedRequest<LogEventRequest_deletePlayer,LogEventResponse>
		{
			public LogEventRequest_deletePlayer() : base("LogEventRequest")
			{
				request.AddString("eventKey", "deletePlayer");
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
