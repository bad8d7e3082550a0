// The host: it does what the program around the engine does. It resets the engine stand-in, loads the
// level through the project's own start, and runs frames, reading one command a line from standard
// input (see the README). When the input ends it runs until the round is over and prints the screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Host.Reset();
        Level.Load();
        Host.Step();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = Words(line);
            if (words.Length == 0) continue;
            try { Command(words); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) { Console.WriteLine("? " + line); }
        }
        bool started = GameLevel.instance.timeEnd > 0;
        while (started && GameLevel.instance.gamePlaying) Host.Step();
        // The end screen comes a few seconds after the time is up.
        if (started) Host.Run(3);
        Print();
    }

    static void Command(string[] words)
    {
        string rest = string.Join(" ", words, 1, words.Length - 1);
        switch (words[0])
        {
            case "run": Host.Run(Number(words[1])); break;
            case "screen": Print(); break;
            case "click":
                if (!Host.Click(rest)) Console.WriteLine("(no button \"" + rest + "\" on the screen)");
                Host.Step();
                break;
            case "axis": Host.SetAxis(words[1], Number(words[2])); break;
            case "key": Host.PressKey(words[1]); Host.Step(); break;
            case "hit":
                if (Found(words[1], out GameObject a) && Found(words[2], out GameObject b)) Host.Collide(a, b, Number(words[3]));
                Host.Step();
                break;
            case "enter":
                if (Found(words[1], out GameObject trigger) && Found(words[2], out GameObject other)) Host.Trigger(trigger, other);
                Host.Step();
                break;
            case "break":
                if (Found(words[1], out GameObject part))
                {
                    var joint = (Joint)part.GetComponent(typeof(Joint));
                    if (joint != null) Host.BreakJoint(joint, joint.breakForce);
                    else Console.WriteLine("(no joint on \"" + words[1] + "\")");
                }
                Host.Step();
                break;
            default: Console.WriteLine("? " + string.Join(" ", words)); break;
        }
    }

    // Words are split at spaces; a name with spaces goes in double quotes: enter "Orb 0" Jeep(Clone)
    static string[] Words(string line)
    {
        var words = new System.Collections.Generic.List<string>();
        string[] parts = line.Trim().Split('"');
        for (int i = 0; i < parts.Length; i++)
        {
            if (i % 2 == 1) words.Add(parts[i]);
            else words.AddRange(parts[i].Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }
        return words.ToArray();
    }

    static bool Found(string name, out GameObject go)
    {
        go = Host.Find(name);
        if (go == null) Console.WriteLine("(no object named \"" + name + "\")");
        return go != null;
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Print()
    {
        Console.WriteLine("---- screen at " + Time.time.ToString("0.0", CultureInfo.InvariantCulture) + " s ----");
        Console.WriteLine(Host.ScreenText);
    }
}
