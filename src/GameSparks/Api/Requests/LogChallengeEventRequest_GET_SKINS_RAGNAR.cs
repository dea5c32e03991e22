/*
 * Sends a challenge event request keyed GET_SKINS_RAGNAR. The key is written at construction, the
 * instance id is added by a setter that returns the same object, and replies become
 * LogChallengeEventResponse objects.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogChallengeEventRequest_GET_SKINS_RAGNAR : GSTypedRequest<LogChallengeEventRequest_GET_SKINS_RAGNAR,LogChallengeEventResponse>
		{
			/// <summary>
			/// Gives the base the request type name.
			/// </summary>
			public LogChallengeEventRequest_GET_SKINS_RAGNAR() : base("LogChallengeEventRequest")
			{
				request.AddString("eventKey", "GET_SKINS_RAGNAR");
			}
			
			public LogChallengeEventRequest_GET_SKINS_RAGNAR SetChallengeInstanceId(string challengeInstanceId)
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
