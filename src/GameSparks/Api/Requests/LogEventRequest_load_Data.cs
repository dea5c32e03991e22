/*
 * Creates an event request that carries only the event key load_Data and wraps the reply as a
 * LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_load_Data : GSTypedRequest<LogEventRequest_load_Data,LogEventResponse>
		{
			public LogEventRequest_load_Data() : base("LogEventRequest")
			{
				request.AddString("eventKey", "load_Data");
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
