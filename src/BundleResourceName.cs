/// <summary>
/// Names an asset bundle by its resource name, as AssetBundleManager looks it up.
/// </summary>
public class BundleResourceName
{
    public string m_BundleName;
}
