// Stand-in for the Android Native plug-in's singleton base: SA_Singleton<T> (and SA.Common.Pattern.Singleton<T> of its
// newer versions). Instance finds the scene's T, or makes an object carrying a T that is kept across scenes.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            if (instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                instance = go.AddComponent<T>();
            }
            return instance;
        }
    }
}

namespace SA.Common.Pattern
{
    public static class Singleton<T> where T : MonoBehaviour
    {
        public static T Instance => SA_Singleton<T>.Instance;
    }
}
