// Stand-in for the GameSparks SDK's built-in response classes, reading the JSON the backend stand-in answers with.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data) { }
		public string AuthToken => response.GetString("authToken");
		public string DisplayName => response.GetString("displayName");
		public bool? NewPlayer => response.GetBoolean("newPlayer");
		public string UserId => response.GetString("userId");
	}

	public class RegistrationResponse : GSTypedResponse
	{
		public RegistrationResponse(GSData data) : base(data) { }
		public string AuthToken => response.GetString("authToken");
		public string DisplayName => response.GetString("displayName");
		public bool? NewPlayer => response.GetBoolean("newPlayer");
		public string UserId => response.GetString("userId");
	}

	public class ChangeUserDetailsResponse : GSTypedResponse
	{
		public ChangeUserDetailsResponse(GSData data) : base(data) { }
	}

	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data) { }
	}

	public class LogChallengeEventResponse : GSTypedResponse
	{
		public LogChallengeEventResponse(GSData data) : base(data) { }
	}

	public class LeaderboardDataResponse : GSTypedResponse
	{
		public LeaderboardDataResponse(GSData data) : base(data) { }

		public string LeaderboardShortCode => response.GetString("leaderboardShortCode");

		public IEnumerable<_LeaderboardData> Data =>
			(response.GetGSDataList("data") ?? new List<GSData>()).Select(d => new _LeaderboardData(d)).ToList();

		/// <summary>
		/// Only some of the SDK's leaderboard entry fields are read here; others, such as the
		/// external ids, are not.
		/// </summary>
		public class _LeaderboardData : GSTypedResponse
		{
			public _LeaderboardData(GSData data) : base(data) { }
			public string UserId => response.GetString("userId");
			public string UserName => response.GetString("userName");
			public long? Rank => response.GetLong("rank");
			public string When => response.GetString("when");
			public string City => response.GetString("city");
			public string Country => response.GetString("country");
			public long? GetNumberValue(string name) => response.GetLong(name);
			public string GetStringValue(string name) => response.GetString(name);
		}
	}

	public class GetLeaderboardEntriesResponse : GSTypedResponse
	{
		public GetLeaderboardEntriesResponse(GSData data) : base(data) { }

		public GSData Results => new GSData(JSONData.Where(kv => kv.Value is IDictionary<string, object> && kv.Key != "scriptData" && kv.Key != "error")
			.ToDictionary(kv => kv.Key, kv => kv.Value));
	}

	public class GetPropertyResponse : GSTypedResponse
	{
		public GetPropertyResponse(GSData data) : base(data) { }
		public GSData Property => response.GetGSData("property");
	}

	public class GetPropertySetResponse : GSTypedResponse
	{
		public GetPropertySetResponse(GSData data) : base(data) { }
		public GSData PropertySet => response.GetGSData("propertySet");
	}

	public class ListVirtualGoodsResponse : GSTypedResponse
	{
		public ListVirtualGoodsResponse(GSData data) : base(data) { }

		public IEnumerable<_VirtualGood> VirtualGoods =>
			(response.GetGSDataList("virtualGoods") ?? new List<GSData>()).Select(d => d == null ? null : new _VirtualGood(d)).ToList();

		public class _VirtualGood : GSTypedResponse
		{
			public _VirtualGood(GSData data) : base(data) { }
			public string ShortCode => response.GetString("shortCode");
			public string Name => response.GetString("name");
			public string Description => response.GetString("description");
			public string Type => response.GetString("type");
			public string Tags => response.GetString("tags");
			public bool? Disabled => response.GetBoolean("disabled");
			public string GooglePlayProductId => response.GetString("googlePlayProductId");
			public string IosAppStoreProductId => response.GetString("iosAppStoreProductId");
			/// <summary>
			/// A missing currencyCosts or propertySet gives an empty GSData here, where the SDK's
			/// getter gives null, so callers see no null from these two.
			/// </summary>
			public GSData CurrencyCosts => response.GetGSData("currencyCosts") ?? new GSData();
			public GSData PropertySet => response.GetGSData("propertySet") ?? new GSData();

			public IEnumerable<_BundledGood> BundledGoods =>
				(response.GetGSDataList("bundledGoods") ?? new List<GSData>()).Select(d => d == null ? null : new _BundledGood(d)).ToList();
		}

		public class _BundledGood : GSTypedResponse
		{
			public _BundledGood(GSData data) : base(data) { }
			public string ShortCode => response.GetString("shortCode");
			public int? Qty => response.GetInt("qty");
		}
	}
}
