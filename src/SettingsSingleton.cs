/*
 * Gives each settings asset type T a lazily loaded static Instance: the first read loads the asset
 * from Resources at ResourcePath, and the protected constructor, run as the asset is created,
 * stores it in instance.
 */
using UnityEngine;

public class SettingsSingleton<T> : ScriptableObject where T : SettingsSingleton<T>
{
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				LoadFromResource();
			}

			return instance;
		}
	}

	public static readonly string ResourcePath;

	protected static T instance;

	public static void LoadFromResource()
	{
		var settings = Resources.Load<T>(ResourcePath);
		settings.hideFlags = HideFlags.DontUnloadUnusedAsset;
	}

	static SettingsSingleton()
	{
		var customAttributes = typeof(T).GetCustomAttributes(typeof(SettingsResourcePathAttribute), false) as SettingsResourcePathAttribute[];
		if (customAttributes != null && customAttributes.Length > 0)
		{
			ResourcePath = customAttributes[0].resourcePath;
		}
		else
		{
			// Without the attribute, a type named Foo loads from Settings/Foo.
			ResourcePath = "Settings/" + typeof(T).Name;
		}
	}

	protected SettingsSingleton()
	{
		instance = this as T;
	}
}
