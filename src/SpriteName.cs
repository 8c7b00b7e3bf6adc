/// <summary>
/// A sprite named the way the tables write it: one string that holds the atlas and the sprite,
/// split by GameExtendsMethod.
/// </summary>
public class SpriteName
{
    public string m_AtlasName;
    public string m_SpriteName;

    public SpriteName(string str)
    {
        m_AtlasName = GameExtendsMethod.GetAtlasName(str);
        m_SpriteName = GameExtendsMethod.GetSpriteName(str);
    }
}
