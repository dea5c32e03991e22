// Plain stand-in for SmartLocalization's LanguageManager (Asset Store package, on no registry): the members the game calls, reading Resources/Localization/<languageCode>.json beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;

        public SmartCultureInfo(string languageCode)
        {
            this.languageCode = languageCode;
        }
    }

    public class LanguageManager : MonoBehaviour
    {
        public const string DefaultLanguageCode = "en";

        private static LanguageManager instance;
        private Dictionary<string, string> languageDatabase = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        // Made on first use, as the package does, on a GameObject of its own.
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    new GameObject("LanguageManager").AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        public static void SetDontDestroyOnLoad()
        {
            DontDestroyOnLoad(Instance.gameObject);
        }

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            LoadLanguage(DefaultLanguageCode);
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }

        // A key missing from the language data gives the key itself back, so the caller shows the key (or the fallback text it used as key).
        public string GetTextValue(string key)
        {
            string value;
            if (key != null && languageDatabase.TryGetValue(key, out value))
            {
                return value;
            }
            Debug.LogWarning("LanguageManager: Invalid Key: " + key + " for language: " + CurrentlyLoadedCulture.languageCode);
            return key;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (!LoadLanguage(languageCode))
            {
                return;
            }
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        private bool LoadLanguage(string languageCode)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", languageCode + ".json");
            if (!File.Exists(path))
            {
                Debug.LogError("LanguageManager: no language data for " + languageCode + " at " + path);
                if (CurrentlyLoadedCulture == null)
                {
                    CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
                }
                return false;
            }
            languageDatabase = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
            CurrentlyLoadedCulture = new SmartCultureInfo(languageCode);
            return true;
        }
    }
}
