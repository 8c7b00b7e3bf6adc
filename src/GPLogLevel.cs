/// <summary>
/// Log levels ordered by severity, from VERBOSE at zero up to ERROR at three.
/// </summary>
public enum GPLogLevel{
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3
}
