/// <summary>
/// Exposes a single compile-time version string for other code to read.
/// </summary>
public class AMMSettings
{
    public const string VERSION_NUMBER = "1.6";
}
