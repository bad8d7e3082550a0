// Stand-in for the online game portal's client library: the player's profile, kept in a local file
// instead of the portal's account, and the portal's game calls that the scripts make.
using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

public class Evvivan : MonoBehaviour
{
    // Where the profile is kept between runs.
    public string profilePath = "profile.txt";
    public EvvivanProfile profile;

    public static Evvivan instance;

    public void Awake()
    {
        instance = this;
        profile = File.Exists(profilePath) ? EvvivanProfile.Parse(File.ReadAllText(profilePath)) : new EvvivanProfile();
    }

    // Logged in: the records and whatever else keeps global values read them from the profile.
    public void Start()
    {
        new MessageEvvivanLogin(profile);
    }

    public void SaveProfile()
    {
        OldMessage.instance.Send("profile", "SaveProfile", profile);
        new MessageEvvivanSaveProfile(profile);
        File.WriteAllText(profilePath, profile.ToString());
    }

    public IEnumerator NewGame()
    {
        new MessageNewGame();
        yield break;
    }

    public static EvvivanForm GetForm() => new EvvivanForm();

    // The score check's copy is kept flipped: each digit and the minus sign swap with a letter, and
    // the order is reversed. Flipping twice gives the text back.
    const string plain = "0123456789-";
    const string flipped = "nopqrstuvwx";
    public static string TextFlip(string text)
    {
        var result = new StringBuilder(text.Length);
        for (int i = text.Length - 1; i >= 0; i--)
        {
            char c = text[i];
            int p = plain.IndexOf(c), f = flipped.IndexOf(c);
            result.Append(p >= 0 ? flipped[p] : f >= 0 ? plain[f] : c);
        }
        return result.ToString();
    }
}
