/// <summary>
/// Create Instance at First time of called.
/// </summary>
public class NormalSingleton<T> 
    where T : class, new()
{
    private static T _instance;

    private static object _lock = new object();

    public static T Instance
    {
        get
        { 
            // The unlocked check skips locking once the instance exists.
            if (_instance == null)
            {
                lock (_lock)
                {
                    // Checked again under the lock so that threads racing past the first check
                    // create only one T.
                    if (_instance == null)
                        _instance = new T();
                }
            }
            return _instance;
        }
    }
}
