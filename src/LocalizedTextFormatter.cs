/*
 * Returns localized texts by key from the SmartLocalization LanguageManager and turns literal
 * backslash-n pairs into line breaks. For keys with a registered formatter, it also fills
 * placeholders with current item or upgrade values. Formatted results are cached per key. The
 * cache is cleared when the loaded language code changes, and onLanguageChanged is then raised.
 * Each formatter class pairs a fixed key with a static method that does one placeholder Replace.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;
using UnityEngine;


public sealed class LocalizedTextFormatter : SimpleSingleton<LocalizedTextFormatter>
{
    public delegate string FormatTextMethod(string text);
    public delegate void LanguagedEvent();


    private LanguageManager languageManager;
    private string currentLanguage;

    private bool registeredToOnLanguageChanged;

    /// <summary>
    /// Holds only formatted texts; keys without a formatter are read from the LanguageManager on
    /// every call.
    /// </summary>
    private Dictionary<HashedIdentifier, string> cachedTexts;
    private Dictionary<HashedIdentifier, FormatTextMethod> textFormatterMethods;


    /// <summary>
    /// Starts as an empty lambda so raising it with no subscribers does not throw.
    /// </summary>
    public LanguagedEvent onLanguageChanged = () => {};


    //===============

    private static void RegisterTextKeyValueFormatters(IDictionary<HashedIdentifier, FormatTextMethod> database)
    {
        // Indexer assignment overwrites, so registering the same key twice keeps the last method.
        database[StandardCurrencyBoosterDescriptionFormatter.TextKey] = StandardCurrencyBoosterDescriptionFormatter.FormatText;
        database[HeroExperienceBoosterDescriptionFormatter.TextKey] = HeroExperienceBoosterDescriptionFormatter.FormatText;
        database[ResourcePackDescriptionFormatter.TextKey] = ResourcePackDescriptionFormatter.FormatText;
        database[LifePackDescriptionFormatter.TextKey] = LifePackDescriptionFormatter.FormatText;
        database[TimeStopDescriptionFormatter.TextKey] = TimeStopDescriptionFormatter.FormatText;
    }

    public string GetFormattedTextKeyValue(HashedIdentifier textKey, bool fromCache = true)
    {
        string cachedText;
        // With fromCache false the read is skipped but the fresh result still replaces the cached
        // one. Values taken from settings therefore stay as first formatted until a language
        // change or such a call.
        if (fromCache && cachedTexts.TryGetValue(textKey, out cachedText))
        {
            return cachedText;
        }


        string text = languageManager.GetTextValue(textKey.ToString());
        text = FormatEscapeCharacters(text);

        FormatTextMethod formatTextMethod;
        if (!textFormatterMethods.TryGetValue(textKey, out formatTextMethod))
        {
            return text;
        }

        var formattedText = formatTextMethod(text);
        cachedTexts[textKey] = formattedText;

        return formattedText;
    }

    private string FormatEscapeCharacters(string text)
    {
        // The two characters backslash and n become a real newline, so a stored "Line1\nLine2"
        // with a literal backslash shows on two lines.
        return text.Replace("\\n", "\n");
    }


    private void OnLanguageChanged(LanguageManager currentLanguageManager)
    {
        // An ordinal match means the event is for the already loaded language, so the cache is
        // kept and nothing is raised.
        if (currentLanguage.Equals(currentLanguageManager.CurrentlyLoadedCulture.languageCode, StringComparison.Ordinal))
        {
            return;
        }

        currentLanguage = currentLanguageManager.CurrentlyLoadedCulture.languageCode;
        cachedTexts.Clear();
        onLanguageChanged();
    }

    protected override void Awake()
    {
        languageManager = LanguageManager.Instance;
        LanguageManager.SetDontDestroyOnLoad();

        // The flag prevents a double subscription and lets OnDestroy unsubscribe only when
        // subscribed.
        if (!registeredToOnLanguageChanged)
        {
            languageManager.OnChangeLanguage += OnLanguageChanged;
            registeredToOnLanguageChanged = true;
        }

        // Seeds the language code that OnLanguageChanged compares against.
        currentLanguage = languageManager.CurrentlyLoadedCulture.languageCode;

        textFormatterMethods = new Dictionary<HashedIdentifier, FormatTextMethod>(4);
        RegisterTextKeyValueFormatters(textFormatterMethods);

        cachedTexts = new Dictionary<HashedIdentifier, string>(textFormatterMethods.Count);
    }

    protected override void OnDestroy()
    {
        if (registeredToOnLanguageChanged)
        {
            languageManager.OnChangeLanguage -= OnLanguageChanged;
            registeredToOnLanguageChanged = false;
        }
    }
}

public static class StandardCurrencyBoosterDescriptionFormatter
{
    public static readonly HashedIdentifier TextKey = new HashedIdentifier("Item.StandardCurrencyBooster.Description");

    //===============

    public static string FormatText(string text)
    {
        return text.Replace("{boost}", ItemSettings.StandardCurrencyBooster.BoostPercentage.ToString());
    }
}

public static class HeroExperienceBoosterDescriptionFormatter
{
    public static readonly HashedIdentifier TextKey = new HashedIdentifier("Item.HeroExperienceBooster.Description");

    //===============

    public static string FormatText(string text)
    {
        return text.Replace("{boost}", ItemSettings.HeroExperienceBooster.BoostPercentage.ToString());
    }
}

public static class ResourcePackDescriptionFormatter
{
    public static readonly HashedIdentifier TextKey = new HashedIdentifier("Item.ResourcePack.Description");

    //===============

    public static string FormatText(string text)
    {
        return text.Replace("{amount}", ItemSettings.ResourcePack.Amount.ToString());
    }
}

public static class LifePackDescriptionFormatter
{
    public static readonly HashedIdentifier TextKey = new HashedIdentifier("Item.LifePack.Description");

    //===============

    public static string FormatText(string text)
    {
        return text.Replace("{amount}", ItemSettings.LifePack.Lives.ToString());
    }
}

public static class TimeStopDescriptionFormatter
{
    public static readonly HashedIdentifier TextKey = new HashedIdentifier("Item.TimeStop.Description");

    //===============

    public static string FormatText(string text)
    {
        var upgrades = GameGlobals.PlayerProfile.uniqueGameData.upgrades;
        var tier = ItemSettings.TimeStop.GetTierSetting(upgrades.GetTierForUpgrade(PlayerProfileData.UniqueGameData.Upgrades.Upgrade.Gameplay_TimeStormDuration));

        // The tier follows the player's Gameplay_TimeStormDuration upgrade, and "F2" prints two
        // decimals, so 5 becomes "5.00" with the current culture's separator.
        return text.Replace("{duration}", tier.MainEffectDuration.ToString("F2"));
    }
}
