/// <summary>
/// Contract for objects that support Pause and a matching Resume.
/// </summary>
public interface IPauseable
{
	void Pause();
	void Resume();
}
