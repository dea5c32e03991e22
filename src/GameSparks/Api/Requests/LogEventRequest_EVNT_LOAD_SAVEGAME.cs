/*
 * Builds a plain event request, not tied to a challenge, with its event key fixed to
 * EVNT_LOAD_SAVEGAME and no other fields, and reads replies as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_EVNT_LOAD_SAVEGAME : GSTypedRequest<LogEventRequest_EVNT_LOAD_SAVEGAME,LogEventResponse>
		{
			public LogEventRequest_EVNT_LOAD_SAVEGAME() : base("LogEventRequest")
			{
				request.AddString("eventKey", "EVNT_LOAD_SAVEGAME");
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
