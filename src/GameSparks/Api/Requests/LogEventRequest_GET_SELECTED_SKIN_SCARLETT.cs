/*
 * Builds a non-challenge event request whose sole field is the event key
 * GET_SELECTED_SKIN_SCARLETT. Once created it needs no setters, and replies become
 * LogEventResponse objects.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_GET_SELECTED_SKIN_SCARLETT : GSTypedRequest<LogEventRequest_GET_SELECTED_SKIN_SCARLETT,LogEventResponse>
		{
			public LogEventRequest_GET_SELECTED_SKIN_SCARLETT() : base("LogEventRequest")
			{
				request.AddString("eventKey", "GET_SELECTED_SKIN_SCARLETT");
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
