/*
 * Loads the five hero templates from Resources when the class is first used, and serves them by
 * HeroName.
 */
using UnityEngine;
using System.Collections.Generic;

public static class HeroTemplateHolder {

    private static string pathToHeroTemplates = "Templates/Heroes/";
    private static ScriptableObject scarletTemplate = Resources.Load(pathToHeroTemplates + "template_hero_scarlett") as ScriptableObject;
    private static ScriptableObject ragnarTemplate = Resources.Load(pathToHeroTemplates + "template_hero_ragnar") as ScriptableObject;
    private static ScriptableObject alariTemplate = Resources.Load(pathToHeroTemplates + "template_hero_alari") as ScriptableObject;
    private static ScriptableObject xterminateTemplate = Resources.Load(pathToHeroTemplates + "template_hero_xterminate") as ScriptableObject;
    private static ScriptableObject larryTemplate = Resources.Load(pathToHeroTemplates + "template_hero_larry") as ScriptableObject;

    private static Dictionary<HeroName, ScriptableObject> heroTemplateDict = new Dictionary<HeroName, ScriptableObject>();

    /// <summary>
    /// Add throws on duplicate keys, so this must run only while the dictionary is empty.
    /// </summary>
    private static void InsertTemplatesToDict()
    {
        heroTemplateDict.Add(HeroName.Scarlett, scarletTemplate);
        heroTemplateDict.Add(HeroName.Ragnar, ragnarTemplate);
        heroTemplateDict.Add(HeroName.Alari, alariTemplate);
        heroTemplateDict.Add(HeroName.XTerminate, xterminateTemplate);
        heroTemplateDict.Add(HeroName.Larry, larryTemplate);
    }

    public static HeroTemplate GetHeroTemplate(HeroName hero)
    {
        // The lookup dictionary is filled lazily on the first request.
        if (heroTemplateDict.Count == 0)
        {
            InsertTemplatesToDict();
        }

        // A template that failed to load is stored as null and comes back as null. A HeroName
        // missing from the dictionary throws KeyNotFoundException.
        return (HeroTemplate) heroTemplateDict[hero];
    }
}
