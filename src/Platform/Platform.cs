namespace Platform
{
	/// <summary>
	/// Initializes a selected platform and authentication method when the game starts.
	/// The platform can be given as generic type argument.
	/// Game developers are free to customize this class or duplicate it to contain similar information so new platforms can be used with small effort behind the hood.
	/// </summary>
	/// <typeparam name="TPlatform">Platform class that must implement IPlatform interface and have a default constructor.</typeparam>
	/// <typeparam name="TPlatformAuthentication">Platform authentication class that must implement IPlatformAuthentication interface and has a default constructor.</typeparam>
	public sealed class Platform<TPlatform, TPlatformAuthentication, TPlatformShop> : SimpleSingleton<Platform<TPlatform, TPlatformAuthentication, TPlatformShop>>, IStartSubscriber, IEventSubscriber
		where TPlatform : class, IPlatform, new() where TPlatformAuthentication : class, IPlatformAuthentication, new()
		where TPlatformShop : class, IPlatformShop, new()
	{
		/// <summary>
		/// Authentication object that allows authenticating sessions with platform services.
		/// </summary>
		public readonly Authentication<TPlatformAuthentication> authentication = new Authentication<TPlatformAuthentication>();

		/// <summary>
		/// Shop object that allows buying virtual goods with physical money or virtual money.
		/// </summary>
		public readonly Shop<TPlatformShop> shop = new Shop<TPlatformShop>();

		/// <summary>
		/// Selected platform.
		/// </summary>
		private readonly TPlatform platform = new TPlatform();

		/// <summary>
		/// When the singleton is awaken, make sure to check the platform specific environment dependencies.
		/// </summary>
		protected override void Awake()
		{
			// The platform is initialized in Awake, before Start initializes the shop, so the shop
			// can rely on the platform being ready.
			platform.Initialize();
		}

		void IStartSubscriber.Start()
		{
			shop.Initialize();
		}

		/// <summary>
		/// When the singleton is destroyed, we should clean up the platform if the singleton is permanent.
		/// </summary>
		protected override void OnDestroy()
		{
			// The platform's Destroy may cancel the quit and defer shutdown; shop cleanup still
			// runs right after it in the same call.
			platform.Destroy();
			shop.Destroy();
		}
	}
}
