using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list of downloadable resource files: resfiles maps a resource key ("bundles/&lt;platform&gt;/&lt;name&gt;")
/// to its stored file name, ressizes a stored file name to its size in bytes. Empty when the build
/// serves everything from Resources.
/// </summary>
public class GameResourceManager : NormalSingleton<GameResourceManager>
{
    public static GameResourceManager Inst
    {
        get { return Instance; }
    }

    public Hashtable resfiles = new Hashtable();
    public Dictionary<string, long> ressizes = new Dictionary<string, long>();
}
