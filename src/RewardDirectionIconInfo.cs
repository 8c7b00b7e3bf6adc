/// <summary>
/// One icon of the reward direction: the sprite to show and the amount written on it.
/// </summary>
public class RewardDirectionIconInfo
{
    public SpriteName m_SpriteName;
    public int m_Count;

    public RewardDirectionIconInfo(SpriteName spriteName, int count)
    {
        m_SpriteName = spriteName;
        m_Count = count;
    }
}
