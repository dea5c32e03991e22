namespace Platform
{
	/// <summary>
	/// A platform's services (e.g. GameSparks), set up when the game starts and torn down when it quits.
	/// </summary>
	public interface IPlatform
	{
		void Initialize();
		void Destroy();
	}
}
