// Stand-in for the GameSparks SDK's built-in request classes that the game sends (field names as the backend stand-in reads them).
using System.Collections.Generic;
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Each request class here carries only some of the SDK class's setters, those the game calls;
	/// a field the backend needs beyond these has no setter.
	/// </summary>
	public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
	{
		public AuthenticationRequest() : base("AuthenticationRequest") { }
		public AuthenticationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public AuthenticationRequest SetPassword(string password) { request.AddString("password", password); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new AuthenticationResponse(response);
	}

	public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
	{
		public RegistrationRequest() : base("RegistrationRequest") { }
		public RegistrationRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		public RegistrationRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public RegistrationRequest SetPassword(string password) { request.AddString("password", password); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new RegistrationResponse(response);
	}

	/// <summary>
	/// The SDK's device request also takes the device's model, name and type; here only the id, OS
	/// and display name are sent.
	/// </summary>
	public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
	{
		public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest") { }
		public DeviceAuthenticationRequest SetDeviceId(string deviceId) { request.AddString("deviceId", deviceId); return this; }
		public DeviceAuthenticationRequest SetDeviceOS(string deviceOS) { request.AddString("deviceOS", deviceOS); return this; }
		public DeviceAuthenticationRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new AuthenticationResponse(response);
	}

	/// <summary>
	/// The SDK's request can also take a code instead of a token, and more flags, such as
	/// errorOnSwitch and syncDisplayName; here only these three fields go out.
	/// </summary>
	public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
	{
		public FacebookConnectRequest() : base("FacebookConnectRequest") { }
		public FacebookConnectRequest SetAccessToken(string accessToken) { request.AddString("accessToken", accessToken); return this; }
		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool value) { request.AddBoolean("doNotLinkToCurrentPlayer", value); return this; }
		public FacebookConnectRequest SetSwitchIfPossible(bool value) { request.AddBoolean("switchIfPossible", value); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new AuthenticationResponse(response);
	}

	public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
	{
		public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest") { }
		public ChangeUserDetailsRequest SetDisplayName(string displayName) { request.AddString("displayName", displayName); return this; }
		public ChangeUserDetailsRequest SetUserName(string userName) { request.AddString("userName", userName); return this; }
		public ChangeUserDetailsRequest SetOldPassword(string oldPassword) { request.AddString("oldPassword", oldPassword); return this; }
		public ChangeUserDetailsRequest SetNewPassword(string newPassword) { request.AddString("newPassword", newPassword); return this; }
		public ChangeUserDetailsRequest SetLanguage(string language) { request.AddString("language", language); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new ChangeUserDetailsResponse(response);
	}

	public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
	{
		public LogEventRequest() : base("LogEventRequest") { }
		public LogEventRequest SetEventKey(string eventKey) { request.AddString("eventKey", eventKey); return this; }
		public LogEventRequest SetEventAttribute(string key, string value) { request.AddString(key, value); return this; }
		public LogEventRequest SetEventAttribute(string key, long value) { request.AddNumber(key, value); return this; }
		public LogEventRequest SetEventAttribute(string key, double value) { request.AddNumber(key, value); return this; }
		public LogEventRequest SetEventAttribute(string key, GSData value) { request.AddObject(key, value); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new LogEventResponse(response);
	}

	public class LogChallengeEventRequest : GSTypedRequest<LogChallengeEventRequest, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest() : base("LogChallengeEventRequest") { }
		public LogChallengeEventRequest SetEventKey(string eventKey) { request.AddString("eventKey", eventKey); return this; }
		public LogChallengeEventRequest SetChallengeInstanceId(string challengeInstanceId) { request.AddString("challengeInstanceId", challengeInstanceId); return this; }
		public LogChallengeEventRequest SetEventAttribute(string key, string value) { request.AddString(key, value); return this; }
		public LogChallengeEventRequest SetEventAttribute(string key, long value) { request.AddNumber(key, value); return this; }
		public LogChallengeEventRequest SetEventAttribute(string key, double value) { request.AddNumber(key, value); return this; }
		public LogChallengeEventRequest SetEventAttribute(string key, GSData value) { request.AddObject(key, value); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new LogChallengeEventResponse(response);
	}

	/// <summary>
	/// Only the short code, entry count and offset are set here; the SDK's request can also ask for
	/// social or friends' entries and for the first and last entries.
	/// </summary>
	public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
	{
		public LeaderboardDataRequest() : base("LeaderboardDataRequest") { }
		public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode) { request.AddString("leaderboardShortCode", shortCode); return this; }
		public LeaderboardDataRequest SetEntryCount(long entryCount) { request.AddNumber("entryCount", entryCount); return this; }
		public LeaderboardDataRequest SetOffset(long offset) { request.AddNumber("offset", offset); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new LeaderboardDataResponse(response);
	}

	public class GetLeaderboardEntriesRequest : GSTypedRequest<GetLeaderboardEntriesRequest, GetLeaderboardEntriesResponse>
	{
		public GetLeaderboardEntriesRequest() : base("GetLeaderboardEntriesRequest") { }
		public GetLeaderboardEntriesRequest SetPlayer(string player) { request.AddString("player", player); return this; }
		public GetLeaderboardEntriesRequest SetLeaderboards(IList<string> leaderboards) { request.AddStringList("leaderboards", leaderboards); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new GetLeaderboardEntriesResponse(response);
	}

	public class GetPropertyRequest : GSTypedRequest<GetPropertyRequest, GetPropertyResponse>
	{
		public GetPropertyRequest() : base("GetPropertyRequest") { }
		public GetPropertyRequest SetPropertyShortCode(string shortCode) { request.AddString("propertyShortCode", shortCode); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new GetPropertyResponse(response);
	}

	public class GetPropertySetRequest : GSTypedRequest<GetPropertySetRequest, GetPropertySetResponse>
	{
		public GetPropertySetRequest() : base("GetPropertySetRequest") { }
		public GetPropertySetRequest SetPropertySetShortCode(string shortCode) { request.AddString("propertySetShortCode", shortCode); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new GetPropertySetResponse(response);
	}

	public class ListVirtualGoodsRequest : GSTypedRequest<ListVirtualGoodsRequest, ListVirtualGoodsResponse>
	{
		public ListVirtualGoodsRequest() : base("ListVirtualGoodsRequest") { }
		public ListVirtualGoodsRequest SetIncludeDisabled(bool includeDisabled) { request.AddBoolean("includeDisabled", includeDisabled); return this; }
		public ListVirtualGoodsRequest SetTags(IList<string> tags) { request.AddStringList("tags", tags); return this; }
		protected override GSTypedResponse BuildResponse(GSObject response) => new ListVirtualGoodsResponse(response);
	}
}
