using System;

/// <summary>
/// The texts of the game in the current language.
/// </summary>
public static class LocalizationManager
{
    /// <summary>
    /// The localized text of the key, e.g. "hint_1_1".
    /// </summary>
    public static string GetLocalizedString(string key)
    {
        throw new NotImplementedException("issue 5: return the text of the key in the current language, loaded from the game's data");
    }
}
