// Stand-in for the online game portal's client library: a form of fields sent to the portal's server.
// The answer comes from EvvivanServer, the in-process stand-in for that server.
using System.Collections;
using System.Globalization;
using UnityEngine;

public class EvvivanForm
{
    public readonly Hashtable fields = new Hashtable();
    WWW answer;

    public void AddField(string name, int value) => fields[name] = value.ToString(CultureInfo.InvariantCulture);
    public void AddField(string name, float value) => fields[name] = value.ToString(CultureInfo.InvariantCulture);
    public void AddField(string name, string value) => fields[name] = value;

    public WWW Submit(string action)
    {
        answer = new WWW(action);
        EvvivanServer.Receive(action, this, answer);
        return answer;
    }

    public string[] GetLines() => answer == null ? new string[0] : answer.text.Split('\n');
    public bool OK() => answer != null && answer.error == null && GetLines()[0] == "OK";
}
