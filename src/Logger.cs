/// <summary>
/// Joins the parts of a log line with " | ", e.g. Write("HTTP.Post", url, error).
/// </summary>
public static class Logger
{
    public static string Write(params object[] parts)
    {
        return string.Join(" | ", parts);
    }
}
