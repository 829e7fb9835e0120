// Stand-in for the Precise Locale plugin: a plain stand-in that reads the language id from the machine's LANG setting.
using System;

public static class PreciseLocale
{
    /// <summary>From LANG, e.g. "es_ES.UTF-8" gives "es_ES"; unset, "C" or "POSIX" gives "en_US".</summary>
    public static string GetLanguageID()
    {
        string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
        int cut = lang.IndexOfAny(new[] { '.', '@' });
        if (cut >= 0) lang = lang.Substring(0, cut);
        return lang.Length == 0 || lang == "C" || lang == "POSIX" ? "en_US" : lang;
    }
}
