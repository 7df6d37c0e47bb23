// Stand-in for the Everyplay gameplay-recording SDK (Everyplay): nothing is drawn, so nothing is captured; it keeps the recording state (recording, paused, a last recording with its metadata) and logs the replay.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tracks recording state in static flags without capturing anything: StartRecording clears the
/// metadata that SetMetadata fills, StopRecording marks a last recording, and PlayLastRecording
/// only logs that metadata as key=value pairs.
/// </summary>
public static class Everyplay
{
    static bool s_isRecording;
    static bool s_isPaused;
    static bool s_hasLastRecording;
    static readonly Dictionary<string, object> s_metadata = new Dictionary<string, object>();

    public static bool IsSupported()
    {
        return true;
    }

    public static bool IsRecordingSupported()
    {
        return true;
    }

    public static bool IsRecording()
    {
        return s_isRecording;
    }

    public static bool IsPaused()
    {
        return s_isPaused;
    }

    public static void SetDisableSingleCoreDevices(bool disable)
    {
    }

    public static void SetMaxRecordingMinutesLength(int minutes)
    {
    }

    public static void SetMetadata(string key, object value)
    {
        s_metadata[key] = value;
    }

    public static void StartRecording()
    {
        s_isRecording = true;
        s_isPaused = false;
        s_metadata.Clear();
    }

    public static void StopRecording()
    {
        if (!s_isRecording)
            return;
        s_isRecording = false;
        s_isPaused = false;
        s_hasLastRecording = true;
    }

    public static void PauseRecording()
    {
        if (s_isRecording)
            s_isPaused = true;
    }

    public static void ResumeRecording()
    {
        s_isPaused = false;
    }

    public static void PlayLastRecording()
    {
        if (!s_hasLastRecording)
            return;
        List<string> items = new List<string>();
        foreach (KeyValuePair<string, object> kv in s_metadata)
            items.Add(kv.Key + "=" + kv.Value);
        Debug.Log("Everyplay: playing the last recording (" + string.Join(", ", items) + ")");
    }
}
