/*
 * Sends a challenge event with the fixed event key GET_SELECTED_SKIN_SCARLETT and takes the
 * challenge instance id through one chainable setter.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_GET_SELECTED_SKIN_SCARLETT : GSTypedRequest<LogChallengeEventRequest_GET_SELECTED_SKIN_SCARLETT,LogChallengeEventResponse>
		{
			public LogChallengeEventRequest_GET_SELECTED_SKIN_SCARLETT() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "GET_SELECTED_SKIN_SCARLETT");
			}
			
			public LogChallengeEventRequest_GET_SELECTED_SKIN_SCARLETT SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				// Casts the reply to GSData and wraps it as a LogChallengeEventResponse, so
				// callers get the typed challenge response.
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
