using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Base of the title's values class (TapHeroValues): its static string fields are filled from the title data of the same key.
/// </summary>
public class PlayfabValues
{
    public delegate void ConfigLoadedDelegate();

    /// <summary>Raised once the title data has been copied into the values class.</summary>
    public static ConfigLoadedDelegate OnConfigLoadedCallback;

    public void SetGameConfig(Type valuesType, Dictionary<string, string> titleData)
    {
        foreach (KeyValuePair<string, string> entry in titleData)
        {
            FieldInfo field = valuesType.GetField(entry.Key, BindingFlags.Public | BindingFlags.Static);
            if (field != null && field.FieldType == typeof(string))
                field.SetValue(null, entry.Value);
        }

        if (OnConfigLoadedCallback != null)
            OnConfigLoadedCallback();
    }
}
