namespace Platform
{
	/// <summary>
	/// Signs the player in with a platform's services.
	/// </summary>
	public interface IPlatformAuthentication
	{
		bool IsAuthenticated { get; }

		PlatformTask AuthenticateDevice(string authenticationId);
	}
}
