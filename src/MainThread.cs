using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs actions on the main thread: at once when called there, else in the next Update. The
/// first call, made on the main thread, creates the instance and takes its thread as the main one.
/// </summary>
public class MainThread : MonoBehaviour
{
    static MainThread s_instance;
    static Thread s_mainThread;
    static readonly Queue<Action> s_actions = new Queue<Action>();

    public static void Call(Action action)
    {
        if (s_instance == null)
        {
            s_mainThread = Thread.CurrentThread;
            s_instance = new GameObject("MainThread").AddComponent<MainThread>();
            DontDestroyOnLoad(s_instance.gameObject);
        }
        if (Thread.CurrentThread == s_mainThread)
        {
            action();
            return;
        }
        lock (s_actions)
            s_actions.Enqueue(action);
    }

    void Update()
    {
        Action[] actions;
        lock (s_actions)
        {
            actions = s_actions.ToArray();
            s_actions.Clear();
        }
        foreach (Action action in actions)
            action();
    }
}
