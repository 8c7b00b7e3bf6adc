/// <summary>
/// A quest data record. The constructor sets only the id, goal and reward count, leaving type,
/// currentVal and rewardType at zero.
/// </summary>
public class BoardQuest
{
	public int questId;
	public int type;
	public int currentVal;
	public int goalVal;
	public int rewardType;
	public int rewardCount;

	public BoardQuest(int questId, int goalVal, int rewardCount)
	{
		this.questId = questId;
		this.goalVal = goalVal;
		this.rewardCount = rewardCount;
	}
}
