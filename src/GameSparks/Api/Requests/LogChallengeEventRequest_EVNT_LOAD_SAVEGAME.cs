/*
 * Builds a challenge event request with its event key fixed to EVNT_LOAD_SAVEGAME. The caller
 * chains SetChallengeInstanceId onto the new object, and the reply is wrapped as a
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_EVNT_LOAD_SAVEGAME : GSTypedRequest<LogChallengeEventRequest_EVNT_LOAD_SAVEGAME,LogChallengeEventResponse>
		{
			public LogChallengeEventRequest_EVNT_LOAD_SAVEGAME() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "EVNT_LOAD_SAVEGAME");
			}
			
			public LogChallengeEventRequest_EVNT_LOAD_SAVEGAME SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				// Returns the same object so setters can be chained right after construction.
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
