using GameSparks.Core;
using GameSparks.Platforms;
using UnityEngine;
#if UNITY_ANDROID
using GameSparks.Platforms.Android;
#elif UNITY_IOS
using GameSparks.Platforms.iPhone;
#else
using GameSparks.Platforms.Web;
#endif

/// <summary>
/// A MonoBehaviour to allow the GameSparksSDK to receive updates
/// </summary>
public class GameSparksUnity : MonoBehaviour
{
    public GameSparksSettings settings;
    void Start()
    {
        gameObject.AddComponent<DefaultPlatform>();
    }

    void OnGUI()
    {
    }
}
