// Stand-in for the native side of the SDK plugins sending their answers back to the game (UnitySendMessage): each answer runs on a later frame, from a hidden GameObject's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

internal class PluginCallbacks : MonoBehaviour
{
    static PluginCallbacks s_instance;
    static readonly Queue<Action> s_queue = new Queue<Action>();

    public static void Post(Action answer)
    {
        s_queue.Enqueue(answer);
        if (s_instance == null)
        {
            GameObject go = new GameObject("PluginCallbacks");
            DontDestroyOnLoad(go);
            s_instance = go.AddComponent<PluginCallbacks>();
        }
    }

    void Update()
    {
        // Answers posted while these run wait for the next frame.
        for (int n = s_queue.Count; n > 0; n--)
            s_queue.Dequeue()();
    }
}
