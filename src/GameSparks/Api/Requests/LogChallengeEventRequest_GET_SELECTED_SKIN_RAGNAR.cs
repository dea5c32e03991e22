/*
 * Builds a challenge event request whose event key is set in the constructor to
 * GET_SELECTED_SKIN_RAGNAR, so the key is present before any setter runs.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_GET_SELECTED_SKIN_RAGNAR : GSTypedRequest<LogChallengeEventRequest_GET_SELECTED_SKIN_RAGNAR,LogChallengeEventResponse>
		{
			public LogChallengeEventRequest_GET_SELECTED_SKIN_RAGNAR() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "GET_SELECTED_SKIN_RAGNAR");
			}
			
			public LogChallengeEventRequest_GET_SELECTED_SKIN_RAGNAR SetChallengeInstanceId(string challengeInstanceId)
			{
				// Stores the caller's id beside the event key, then hands back this object for
				// chaining.
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
