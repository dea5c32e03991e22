// Stand-in for the GameSparks SDK's Unity platform objects and settings asset: the platform initialises GS when it starts.
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Platforms
{
	public class DefaultPlatform : MonoBehaviour
	{
		public void Start()
		{
			GS.Initialise();
		}

		public void OnDestroy()
		{
			GS.Disconnect();
		}
	}
}

namespace GameSparks.Platforms.Android
{
	public class AndroidPlatform : DefaultPlatform { }
}

namespace GameSparks.Platforms.iPhone
{
	public class IOSPlatform : DefaultPlatform { }
}

namespace GameSparks.Platforms.Web
{
	public class WebPlatform : DefaultPlatform { }
}

namespace GameSparks.Core
{
	public class GameSparksSettings : ScriptableObject
	{
	}
}
