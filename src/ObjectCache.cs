using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources loaded once by path and then copied on demand.
/// </summary>
public class ObjectCache
{
    Dictionary<string, GameObject> m_Cache = new Dictionary<string, GameObject>();

    bool m_IsBuildOK;
    public bool isBuildOK { get { return m_IsBuildOK; } }

    /// <summary>
    /// Loads one path a frame; isBuildOK turns on once all are loaded.
    /// </summary>
    public IEnumerator BuildResourcesAsync(string[] _paths)
    {
        foreach (string path in _paths)
        {
            m_Cache[path] = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(path, false);
            yield return null;
        }
        m_IsBuildOK = true;
    }

    public GameObject Instantiate(string _path)
    {
        return Object.Instantiate(m_Cache[_path]);
    }
}
