/*
 * Sends a non-challenge event keyed Highscores with Kills and Deaths as long numeric fields. Each
 * field is written by its own setter, which returns the same object for chaining.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		public class LogEventRequest_Highscores : GSTypedRequest<LogEventRequest_Highscores,LogEventResponse>
		{
			public LogEventRequest_Highscores() : base("LogEventRequest")
			{
				request.AddString("eventKey", "Highscores");
			}
			
			public LogEventRequest_Highscores Set_Kills(long value)
			{
				request.AddNumber("Kills", value);
				return this;
			}	
			public LogEventRequest_Highscores Set_Deaths(long value)
			{
				request.AddNumber("Deaths", value);
				return this;
			}
			/// <summary>
			/// Replies are wrapped as LogEventResponse rather than a challenge response.
			/// </summary>
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				return new LogEventResponse((GSData)response);
			}
		}
}
