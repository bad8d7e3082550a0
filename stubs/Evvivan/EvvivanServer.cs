// Stand-in for the online game portal's server: a plain in-process replacement, no network. It ranks
// the leaderboard scores submitted to it so far and accepts game logs.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class EvvivanServer
{
    // Whether the server can be reached; with false every request fails as a lost connection would.
    public static bool reachable = true;
    static readonly List<KeyValuePair<DateTime, int>> scores = new List<KeyValuePair<DateTime, int>>();

    internal static void Receive(string action, EvvivanForm form, WWW answer)
    {
        if (!reachable)
        {
            answer.Answer("", "Couldn't connect to host");
            return;
        }
        switch (action)
        {
            case "raptor_new_leaderboard":
                if (!int.TryParse((string)form.fields["_score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int score))
                {
                    answer.Answer("ERROR\nno score", null);
                    return;
                }
                scores.Add(new KeyValuePair<DateTime, int>(DateTime.Now, score));
                int daily = 1, allTime = 1;
                foreach (KeyValuePair<DateTime, int> entry in scores)
                {
                    if (entry.Value <= score) continue;
                    allTime++;
                    if (entry.Key.Date == DateTime.Now.Date) daily++;
                }
                answer.Answer("OK\n" + daily + "\n" + allTime, null);
                return;
            case "player_game_log":
                answer.Answer("OK", null);
                return;
            default:
                answer.Answer("ERROR\nunknown action", null);
                return;
        }
    }
}
