using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's start-up state: Start loads the tables in the language of the saved setting and then
/// raises evtGlobalInitialized. PushTask hands work from other threads (AL.HTTP's answers) to the
/// main thread, where it runs on the next frame.
/// </summary>
public class Global
{
    public enum LoadState
    {
        None,
        LoadTable,
        CheckDownload,
        OK,
    }

    static Global _inst = new Global();

    public static Global Inst
    {
        get { return _inst; }
    }

    /// <summary>
    /// Makes the object whose frames run the pushed tasks; AL.HTTP calls it from the game's thread
    /// before it sends, so that the answer finds it.
    /// </summary>
    public void EnsureRunner()
    {
        if (m_Runner == null)
        {
            GameObject go = new GameObject("Global");
            UnityEngine.Object.DontDestroyOnLoad(go);
            m_Runner = go.AddComponent<GlobalRunner>();
        }
    }

    public LoadState loadState = LoadState.None;
    public event Action evtGlobalInitialized;

    GlobalRunner m_Runner;
    readonly Queue<Action> m_Tasks = new Queue<Action>();

    public void Start()
    {
        EnsureRunner();
        m_Runner.StartCoroutine(StartRoutine());
    }

    IEnumerator StartRoutine()
    {
        loadState = LoadState.LoadTable;
        Datatable.Inst.currentLanguage = LoadLanguageConfig();
        yield return Datatable.Inst.Load();
        TableExtendsMethods.Reset();

        if (evtGlobalInitialized != null)
            evtGlobalInitialized();
    }

    /// <summary>
    /// The language saved in the settings (PlayerPrefs "Language"), English when none is saved.
    /// </summary>
    public string LoadLanguageConfig()
    {
        return PlayerPrefs.GetString("Language", GameLanguages.en.ToString());
    }

    public void PushTask(Action task)
    {
        lock (m_Tasks)
            m_Tasks.Enqueue(task);
    }

    void RunTasks()
    {
        while (true)
        {
            Action task;
            lock (m_Tasks)
            {
                if (m_Tasks.Count == 0)
                    return;
                task = m_Tasks.Dequeue();
            }
            task();
        }
    }

    class GlobalRunner : MonoBehaviour
    {
        void Update()
        {
            Inst.RunTasks();
        }
    }
}
