// Plain stand-in for SimpleLocalization's LocalizationManager (Asset Store package, on no registry): Localize only, reading Resources/Localization/<Language>.json beside the build.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Assets.Scripts.Localization.SimpleLocalization
{
    public static class LocalizationManager
    {
        private const string Language = "en";

        private static Dictionary<string, string> dictionary;

        // As the package does, a key missing from the language data throws.
        public static string Localize(string localizationKey)
        {
            if (dictionary == null)
            {
                Read();
            }
            string value;
            if (!dictionary.TryGetValue(localizationKey, out value))
            {
                throw new KeyNotFoundException("Translation not found: " + localizationKey);
            }
            return value;
        }

        private static void Read()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Localization", Language + ".json");
            if (!File.Exists(path))
            {
                throw new KeyNotFoundException("Language not found: " + Language);
            }
            dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}
