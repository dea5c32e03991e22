using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Platform
{
	/// <summary>
	/// This class controls a selected authentication method to authenticate session with platform services.
	/// Calling AuthenticatePlayer() triggers the authenticator to start authenticating the player using the selected authentication system.
	/// The chosen authentication method is saved in PlayerProfileData.AuthenticationData and is attempted for authentication with upon game launch and later automatically.
	/// Game developers are free to customize this class to contain similar information so new authentication methods are easier added into the functionality.
	/// </summary>
	/// <typeparam name="TPlatformAuthentication">Platform authentication class that must implement IPlatformAuthentication interface and has a default constructor.</typeparam>
	public sealed class Authentication<TPlatformAuthentication> where TPlatformAuthentication : class, IPlatformAuthentication, new()
	{
		/// <summary>
		/// Gets if the player has been authenticated by the authentication system.
		/// </summary>
		public bool IsAuthenticated => platformAuthentication.IsAuthenticated;

		private readonly TPlatformAuthentication platformAuthentication = new TPlatformAuthentication();
		private PlatformTask currentAuthenticationTask;
		private Coroutine currentPlayerAuthenticationCoroutine;
		private PlayerProfileData.AuthenticationData.AuthenticationMethod currentAuthenticatedMethod = PlayerProfileData.AuthenticationData.AuthenticationMethod.Unset;

		/// <summary>
		/// Tries to authenticate the player using the selected authentication method.
		/// The platform authenticator will stop previous authentication process if it is waiting and start the new one instead.
		/// </summary>
		public void AuthenticatePlayer(PlayerProfileData.AuthenticationData.AuthenticationMethod methodToAttemptAuthenticationWith)
		{
			// If we're authenticating with the same method, we don't need to try this again.
			// Unless, we want to log out and log in again.. for some reason.
			if (currentAuthenticatedMethod != PlayerProfileData.AuthenticationData.AuthenticationMethod.Unset
			    && currentAuthenticatedMethod == methodToAttemptAuthenticationWith)
			{
				// A repeated request for the already authenticated method is ignored, so
				// re-authenticating needs a different method or a reset of
				// currentAuthenticatedMethod.
				return;
			}

			if (currentAuthenticationTask != null)
			{
				// A newer request replaces any pending one: the old task is cancelled and its
				// coroutine stopped before the new coroutine starts.
				currentAuthenticationTask.Cancel();
			}

			if (currentPlayerAuthenticationCoroutine != null)
			{
				GameGlobals.GlobalMonoBehaviour.StopCoroutine(currentPlayerAuthenticationCoroutine);
			}

			currentPlayerAuthenticationCoroutine = GameGlobals.GlobalMonoBehaviour.StartCoroutine(StartPlayerAuthentication(methodToAttemptAuthenticationWith));
		}

		private IEnumerator StartPlayerAuthentication(PlayerProfileData.AuthenticationData.AuthenticationMethod methodToAttemptAuthenticationWith)
		{
			// Send event so that current authentication method cached value can be cleared out.
			if (PlayerProfileEvents.HasInstance())
			{
				PlayerProfileEvents.Instance.platformEvents.onAuthenticatePlayerStart.Invoke(methodToAttemptAuthenticationWith);
			}

			if (methodToAttemptAuthenticationWith == PlayerProfileData.AuthenticationData.AuthenticationMethod.Unset)
			{
				// Unset resolves to Device, so an empty saved choice still produces a sign-in
				// attempt.
				methodToAttemptAuthenticationWith = GetFallbackAuthenticationMethod();
			}

			// Obtain current authentication method specific id or generate a new one.
			var authenticationData = GameGlobals.PlayerProfile.authenticationData;
			string authenticationId = authenticationData.GetAuthenticationId(methodToAttemptAuthenticationWith);
			// A stored InvalidId means no id was saved yet; a fresh one is generated and stored
			// right away, even if the attempt later fails.
			if (authenticationId.Equals(PlayerProfileData.AuthenticationData.InvalidId, StringComparison.OrdinalIgnoreCase))
			{
				// Set the new authentication id and save for later authentications if successful.
				authenticationId = GetAuthenticationId(methodToAttemptAuthenticationWith);
				authenticationData.SetAuthenticationId(methodToAttemptAuthenticationWith, authenticationId);
			}

			// Try to authenticate.
			switch (methodToAttemptAuthenticationWith)
			{
				case PlayerProfileData.AuthenticationData.AuthenticationMethod.Device:
				{
					currentAuthenticationTask = platformAuthentication.AuthenticateDevice(authenticationId);

					break;
				}
				default:
				{
					// Only Device is handled; any other method throws inside the coroutine, so the
					// finish event and the profile save never happen.
					throw new PlatformNotSupportedException($"Authenticating with '{methodToAttemptAuthenticationWith}' is currently not supported!");
				}
			}

			// Authentication was processed.
			yield return currentAuthenticationTask;

			// Process authentication response.
			if (currentAuthenticationTask.wasSuccessful)
			{
				// Only on success are both the in-memory method and the persisted active method
				// updated; on failure the previous method is reported in the finish event.
				currentAuthenticatedMethod = methodToAttemptAuthenticationWith;
				authenticationData.ActiveAuthenticationMethod = methodToAttemptAuthenticationWith;
			}

			// Reset the current authentication task.
			currentAuthenticationTask = null;

			// Save information in player profile.
			GameGlobals.PlayerProfile.SaveProfile();

			// Invoke authentication event.
			if (PlayerProfileEvents.HasInstance())
			{
				PlayerProfileEvents.Instance.platformEvents.onAuthenticatePlayerFinish.Invoke(currentAuthenticatedMethod);
			}

			currentPlayerAuthenticationCoroutine = null;
		}

		[SuppressMessage("ReSharper", "UnusedParameter.Local")]
		private static PlayerProfileData.AuthenticationData.AuthenticationMethod GetFallbackAuthenticationMethod()
		{
			return PlayerProfileData.AuthenticationData.AuthenticationMethod.Device;
		}

		private static string GetAuthenticationId(PlayerProfileData.AuthenticationData.AuthenticationMethod authenticationMethod)
		{
			switch (authenticationMethod)
			{
				case PlayerProfileData.AuthenticationData.AuthenticationMethod.Device:
				{
					// Facebook and GooglePlus return InvalidId, so a later attempt with them
					// generates the id again.
					return AndroidSdk.GetInstanceId();
				}
				case PlayerProfileData.AuthenticationData.AuthenticationMethod.GameCenter:
				{
					throw new PlatformNotSupportedException();
				}
				case PlayerProfileData.AuthenticationData.AuthenticationMethod.Facebook:
				{
					return PlayerProfileData.AuthenticationData.InvalidId;
				}
				case PlayerProfileData.AuthenticationData.AuthenticationMethod.GooglePlus:
				{
					return PlayerProfileData.AuthenticationData.InvalidId;
				}
				default:
				{
					throw new InvalidEnumArgumentException();
				}
			}
		}
	}

	public sealed class GameSparksAuthentication : IPlatformAuthentication
	{
		private GameSparksRequest<GameSparks.Api.Requests.DeviceAuthenticationRequest, GameSparks.Api.Responses.AuthenticationResponse, PlatformTask> deviceAuthenticationRequest;

		bool IPlatformAuthentication.IsAuthenticated => GameSparks.Core.GS.Authenticated;

		PlatformTask IPlatformAuthentication.AuthenticateDevice(string authenticationId)
		{
			if (deviceAuthenticationRequest == null)
			{
				deviceAuthenticationRequest = new GameSparksRequest<GameSparks.Api.Requests.DeviceAuthenticationRequest, GameSparks.Api.Responses.AuthenticationResponse, PlatformTask>();
			}

			// While a send is in flight, the pending task is returned, so overlapping calls share
			// one request and keep the first id.
			if (deviceAuthenticationRequest.platformTask.keepWaiting)
			{
				return deviceAuthenticationRequest.platformTask;
			}

			deviceAuthenticationRequest.request.JSONData["deviceId"] = authenticationId;
			deviceAuthenticationRequest.StartRequestAttempt();

			return deviceAuthenticationRequest.platformTask;
		}
	}
}
