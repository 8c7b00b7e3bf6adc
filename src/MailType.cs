/// <summary>
/// Mail kind; none is zero and gmreward is seven.
/// </summary>
public enum MailType{
	none,
	communitygift,
	communitydungeon,
	dailyreward,
	shopreward,
	systemreward,
	eventreward,
	gmreward
}
