/*
 * Sends an event request carrying just the event key GET_SKINS_ALARI, with no challenge id or
 * other fields, and wraps the reply as a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_GET_SKINS_ALARI : GSTypedRequest<LogEventRequest_GET_SKINS_ALARI,LogEventResponse>
		{
			public LogEventRequest_GET_SKINS_ALARI() : base("LogEventRequest")
			{
				request.AddString("eventKey", "GET_SKINS_ALARI");
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
