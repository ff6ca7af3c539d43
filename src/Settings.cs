using UnityEngine;

/// <summary>
/// The game's settings; the language is the system's.
/// </summary>
public static class Settings
{
    public static SystemLanguage language = Application.systemLanguage;
}
