using UnityEngine;

/// <summary>
/// A MonoBehaviour that lives once: the first use of Instance finds the one in the scene or makes a
/// GameObject carrying T, kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    // Awake runs inside AddComponent and keeps the same instance.
                    _instance = go.AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    public static bool IsExist()
    {
        return _instance != null;
    }

    protected virtual void Awake()
    {
        if (_instance == null)
            _instance = this as T;
    }

    public virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
