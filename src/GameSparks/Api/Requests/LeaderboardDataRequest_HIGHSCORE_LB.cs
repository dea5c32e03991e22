using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests{
		/// <summary>
		/// Asks for the entries of the "HIGHSCORE_LB" leaderboard, best first.
		/// </summary>
		public class LeaderboardDataRequest_HIGHSCORE_LB : GSTypedRequest<LeaderboardDataRequest_HIGHSCORE_LB,LeaderboardDataResponse>
		{
			public LeaderboardDataRequest_HIGHSCORE_LB() : base("LeaderboardDataRequest")
			{
				request.AddString("leaderboardShortCode", "HIGHSCORE_LB");
			}
			
			/// <summary>
			/// The most entries to return.
			/// </summary>
			public LeaderboardDataRequest_HIGHSCORE_LB SetEntryCount(long entryCount)
			{
				request.AddNumber("entryCount", entryCount);
				return this;
			}
			protected override GSTypedResponse BuildResponse(GSObject response)
			{
				// The reply is wrapped as a typed LeaderboardDataResponse.
				return new LeaderboardDataResponse((GSData)response);
			}
		}
}
