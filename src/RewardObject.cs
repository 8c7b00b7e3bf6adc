/// <summary>
/// One reward to show in a list: its type, the table id of the item (0 for currencies) and the
/// amount.
/// </summary>
public class RewardObject
{
    public RewardType type;
    public int id;
    public int count;

    public RewardObject(RewardType type, int id, int count)
    {
        this.type = type;
        this.id = id;
        this.count = count;
    }
}
