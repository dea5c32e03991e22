/*
 * Sends a challenge event keyed grandCurrencys that carries a numeric cash field and the challenge
 * instance id, both set through chainable setters on the same object.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_grandCurrencys : GSTypedRequest<LogChallengeEventRequest_grandCurrencys,LogChallengeEventResponse>
		{
			public LogChallengeEventRequest_grandCurrencys() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "grandCurrencys");
			}
			
			public LogChallengeEventRequest_grandCurrencys SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			
			public LogChallengeEventRequest_grandCurrencys Set_cash(long value)
			{
				// A long parameter lets values past int range, such as 5000000000, be sent.
				request.AddNumber("cash", value);
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
