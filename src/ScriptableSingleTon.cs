using UnityEngine;

/// <summary>
/// A settings asset held once: the first use of Instance loads it from Resources by the type's
/// name, or makes one with the default values.
/// </summary>
public class ScriptableSingleTon<T> : ScriptableObject
    where T : ScriptableObject
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Resources.Load<T>(typeof(T).Name);
                if (_instance == null)
                    _instance = CreateInstance<T>();
            }
            return _instance;
        }
    }
}
