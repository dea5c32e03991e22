/*
 * Sends a non-challenge event keyed grandCurrencys with one numeric field, cash, written through a
 * setter that returns the same object so it can follow construction directly.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_grandCurrencys : GSTypedRequest<LogEventRequest_grandCurrencys,LogEventResponse>
		{
			public LogEventRequest_grandCurrencys() : base("LogEventRequest")
			{
				request.AddString("eventKey", "grandCurrencys");
			}
			
			public LogEventRequest_grandCurrencys Set_cash(long value)
			{
				request.AddNumber("cash", value);
				return this;
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
