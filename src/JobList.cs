/// <summary>
/// Job list; none is zero, all is one and mon is two, followed by specific jobs.
/// </summary>
public enum JobList{
	none,
	all,
	mon,
	student,
	warrior,
	mage,
	cleric,
	knight,
	swordman,
	archer,
	warlock,
	witch,
	thief,
	treasurehunter,
	priest
}
