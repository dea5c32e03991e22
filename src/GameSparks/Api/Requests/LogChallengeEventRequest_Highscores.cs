/*
 * Sends a challenge event keyed Highscores that can carry two whole-number fields, Kills and
 * Deaths, plus the challenge instance id. Each setter writes one key and returns the same object,
 * so all three can be chained in any order.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_Highscores : GSTypedRequest<LogChallengeEventRequest_Highscores,LogChallengeEventResponse>
		{
			public LogChallengeEventRequest_Highscores() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "Highscores");
			}
			
			public LogChallengeEventRequest_Highscores SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			
			public LogChallengeEventRequest_Highscores Set_Kills(long value)
			{
				// Takes a long, so counts beyond int range are accepted.
				request.AddNumber("Kills", value);
				return this;
			}
			
			public LogChallengeEventRequest_Highscores Set_Deaths(long value)
			{
				request.AddNumber("Deaths", value);
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
