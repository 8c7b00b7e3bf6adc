/// <summary>
/// Social provider identifiers numbered one to four, leaving zero without a member.
/// </summary>
public enum AN_SoomlaSocialProvider{
	FACEBOOK=1,
	TWITTER=2,
	GOOGLE=3,
	INSTAGRAM=4
}
