// Stand-in for the Wwise sound engine: prints each event and RTPC change, and keeps the events
// posted so a test can read them.
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<(string name, GameObject gameObject)> posted = new List<(string, GameObject)>();
    public static readonly Dictionary<string, float> rtpcs = new Dictionary<string, float>();

    public static void PostEvent(uint eventId, GameObject gameObject)
    {
        string name = typeof(AK.EVENTS).GetFields().First(f => (uint) f.GetValue(null) == eventId).Name;
        posted.Add((name, gameObject));
        Engine.Log(name + " on " + gameObject.name);
    }

    public static void SetRTPCValue(string name, float value)
    {
        if (rtpcs.TryGetValue(name, out float old) && old == value) return;
        rtpcs[name] = value;
        Engine.Log("RTPC " + name + " = " + value);
    }
}
