// Stand-in for the Android Native Audio device plugin (AndroidNativeAudio, ANAMusic): ids for loads, Debug.Log lines for plays, pauses, seeks and volumes; no sound.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>Short sounds: loads return increasing ids, plays log "[audio] play tone NAME".</summary>
public static class AndroidNativeAudio
{
    static readonly List<string> names = new List<string>();
    static int streams;

    internal static int Load(string path)
    {
        names.Add(Path.GetFileNameWithoutExtension(path));
        return names.Count;
    }

    internal static string Name(int id) { return id > 0 && id <= names.Count ? names[id - 1] : "#" + id; }

    public static void makePool(int maxStreams = 16) { }

    public static int load(string audioFile) { return Load(audioFile); }

    public static int play(int fileID, float leftVolume = 1, float rightVolume = -1, int priority = 1, int loop = 0, float rate = 1)
    {
        Debug.Log("[audio] play tone " + Name(fileID));
        return ++streams;
    }
}

/// <summary>Music: loads return increasing ids, plays, pauses, seeks and volumes log "[audio] music ACTION NAME".</summary>
public static class ANAMusic
{
    static void Log(string action, int id, string extra = "")
    {
        Debug.Log("[audio] music " + action + " " + AndroidNativeAudio.Name(id) + extra);
    }

    public static int load(string audioFile) { return AndroidNativeAudio.Load(audioFile); }
    public static void setPlayInBackground(int musicID, bool playInBackground) { }
    public static void setLooping(int musicID, bool looping) { }
    public static void seekTo(int musicID, int msec) { Log("seek", musicID, " " + msec); }
    public static void play(int musicID) { Log("play", musicID); }
    public static void pause(int musicID) { Log("pause", musicID); }
    public static void setVolume(int musicID, float volume) { Log("volume", musicID, " " + volume.ToString(CultureInfo.InvariantCulture)); }
    public static void pauseAll() { Debug.Log("[audio] music pause all"); }
    public static void resumeAll() { Debug.Log("[audio] music resume all"); }
}
