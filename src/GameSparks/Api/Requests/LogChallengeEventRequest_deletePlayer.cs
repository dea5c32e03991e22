/*
 * Builds a challenge event request whose only fixed content is the event key deletePlayer. The
 * caller adds the challenge instance id by chaining, and the reply is read as a
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_deletePlayer : GSTypedRequest<LogChallengeEventRequest_deletePlayer,LogChallengeEventResponse>
		{
			/// <summary>
			/// Gives the base the request type name.
			/// </summary>
			public LogChallengeEventRequest_deletePlayer() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "deletePlayer");
			}
			
			public LogChallengeEventRequest_deletePlayer SetChallengeInstanceId(string challengeInstanceId)
			{
				request.AddString("challengeInstanceId", challengeInstanceId);
				return this;
			}
			
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogChallengeEventResponse((GSData)response);
			}
					
		}
}
