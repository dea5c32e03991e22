// Stand-in for the GameSparks SDK's GameSparks.Api and GameSparks.Api.Messages namespaces: src imports them and calls nothing in them.
using GameSparks.Core;

namespace GameSparks.Api
{
	public static class GSApi
	{
	}
}

namespace GameSparks.Api.Messages
{
	public class ScriptMessage : GSTypedResponse
	{
		public ScriptMessage(GSData data) : base(data) { }
		public GSData Data => response.GetGSData("data");
		public string ExtCode => response.GetString("extCode");
	}
}
