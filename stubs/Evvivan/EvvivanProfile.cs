// Stand-in for the online game portal's client library: the player's profile of named values, written
// as one "type<TAB>name<TAB>value" line each.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

public class EvvivanProfile
{
    readonly Hashtable values = new Hashtable();

    public int GetInt(string key, int defaultValue) => values[key] == null ? defaultValue : Convert.ToInt32(values[key], CultureInfo.InvariantCulture);
    public float GetFloat(string key, float defaultValue) => values[key] == null ? defaultValue : Convert.ToSingle(values[key], CultureInfo.InvariantCulture);
    public string GetString(string key, string defaultValue) => values[key] == null ? defaultValue : Convert.ToString(values[key], CultureInfo.InvariantCulture);
    public void SetInt(string key, int value) => values[key] = value;
    public void SetFloat(string key, float value) => values[key] = value;
    public void SetString(string key, string value) => values[key] = value;

    public override string ToString()
    {
        var text = new StringBuilder();
        foreach (DictionaryEntry entry in values)
        {
            string type = entry.Value is int ? "i" : entry.Value is float ? "f" : "s";
            text.Append(type).Append('\t').Append(entry.Key).Append('\t')
                .Append(Convert.ToString(entry.Value, CultureInfo.InvariantCulture)).Append('\n');
        }
        return text.ToString();
    }

    public static EvvivanProfile Parse(string text)
    {
        var profile = new EvvivanProfile();
        foreach (string line in text.Split('\n'))
        {
            string[] parts = line.TrimEnd('\r').Split('\t');
            if (parts.Length != 3) continue;
            if (parts[0] == "i") profile.SetInt(parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture));
            else if (parts[0] == "f") profile.SetFloat(parts[1], float.Parse(parts[2], CultureInfo.InvariantCulture));
            else profile.SetString(parts[1], parts[2]);
        }
        return profile;
    }
}
