// Stand-in for the online game portal's client library: achievements, recorded once each in the
// player's profile instead of the portal's account.
using System.Collections;
using UnityEngine;

public class EvvivanAchievements : MonoBehaviour
{
    public static EvvivanAchievements instance;

    public void Awake()
    {
        instance = this;
    }

    public IEnumerator Did(int id)
    {
        EvvivanProfile profile = Evvivan.instance.profile;
        string key = "achievement " + id;
        if (profile.GetInt(key, 0) == 0)
        {
            profile.SetInt(key, 1);
            SliderManager.instance.NewSliderEvent(new SliderData(new GUIContent("Achievement " + id + " unlocked!"), false, null));
        }
        yield break;
    }
}
