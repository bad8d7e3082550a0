// Stand-in for the online game portal's client library: the end-of-round summary, shown on the screen
// until the next round starts.
using UnityEngine;

public class EvvivanGameSummary : MonoBehaviour
{
    public static void Show()
    {
        new GameObject("Game Summary").AddComponent<EvvivanGameSummary>();
    }

    public void Start()
    {
        Messenger.instance.Listen("game", this);
    }

    public void _NewGame(MessageNewGame message)
    {
        Destroy(gameObject);
    }

    public void OnGUI()
    {
        DataScores level = ScoreKeeper.instance.scoresLevel;
        GUILayout.BeginArea(Helpers.GuiRectCentered(500, 500), "Round Summary", "window");
        GUILayout.Label(string.Format("Total: {0:#,0}", level.total));
        ScoreDisplayList types = level.GetTypesDisplay(0);
        types.SortByValue();
        foreach (ScoreDisplay row in types.displays)
            GUILayout.Label(row.name + ": " + row.score);
        ScoreDisplayList bonuses = level.GetVariantsDisplay("bonus", 0);
        if (bonuses.displays.Length > 0)
            GUILayout.Label("Bonuses:", "box");
        foreach (ScoreDisplay row in bonuses.displays)
            GUILayout.Label(row.name + " (" + row.text + "): " + row.score);
        GUILayout.EndArea();
    }
}
