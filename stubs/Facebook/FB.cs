// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a plain sign-in that initialises and logs in with the token "stand-in-facebook-token".
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public sealed class AccessToken
	{
		public const string StandInTokenString = "stand-in-facebook-token";

		public AccessToken(string tokenString, string userId, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			Permissions = new List<string>(permissions ?? new string[0]);
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }

		public string UserId { get; }

		public IEnumerable<string> Permissions { get; }
	}

	internal sealed class LoginResult : ILoginResult
	{
		public AccessToken AccessToken { get; set; }
		public string Error { get; set; }
		public bool Cancelled { get; set; }
		public string RawResult { get; set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn => IsInitialized && AccessToken.CurrentAccessToken != null;

		/// <summary>
		/// The arguments are ignored here, so onHideUnity is never called; the SDK calls it when
		/// its own screens cover the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			onInitComplete?.Invoke();
		}

		public static void ActivateApp()
		{
		}

		/// <summary>
		/// No login dialog opens: the result is never cancelled and every requested permission is
		/// granted.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			var result = new LoginResult();
			if (!IsInitialized)
			{
				result.Error = "The Facebook SDK is not initialised: call FB.Init first.";
			}
			else
			{
				AccessToken.CurrentAccessToken = new AccessToken(AccessToken.StandInTokenString, "stand-in-facebook-user", permissions);
				result.AccessToken = AccessToken.CurrentAccessToken;
				result.RawResult = "{\"access_token\":\"" + AccessToken.StandInTokenString + "\"}";
			}

			callback?.Invoke(result);
		}
	}
}
