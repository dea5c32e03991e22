/*
 * Keeps the set of item effects active in a level and mirrors starts and stops to the on-screen
 * effect display. Effects are keyed by identifier, so each one has at most one entry and one
 * display entry.
 */
using System.Collections.Generic;
using JetBrains.Annotations;

public sealed class GlobalLevelEffects
{
    private readonly GuiActiveItemEffects guiActiveItemEffects;

    readonly HashSet<HashedIdentifier> activeItemEffects = new HashSet<HashedIdentifier>();

    public GlobalLevelEffects([NotNull] GuiActiveItemEffects guiActiveItemEffects)
    {
        this.guiActiveItemEffects = guiActiveItemEffects;
    }

    /// <summary>
    /// Starting an effect that is already active does not call the display again, and the set keeps
    /// a single entry.
    /// </summary>
    public void StartItemEffect(HashedIdentifier itemId)
    {
        if (activeItemEffects.Add(itemId))
        {
            guiActiveItemEffects.AddActiveItemEffect(itemId);
        }
    }

    public void StopItemEffect(HashedIdentifier itemId)
    {
        // The display is told to remove the effect even if it was not active.
        guiActiveItemEffects.RemoveActiveItemEffect(itemId);
        activeItemEffects.Remove(itemId);
    }

    public bool IsItemEffectActive(HashedIdentifier itemId)
    {
        return activeItemEffects.Contains(itemId);
    }

    public void StopAllEffects()
    {
        // Clearing happens after the loop, because changing the set during enumeration would
        // throw.
        foreach (HashedIdentifier itemId in activeItemEffects)
        {
            guiActiveItemEffects.RemoveActiveItemEffect(itemId);
        }
        
        activeItemEffects.Clear();
    }
}
