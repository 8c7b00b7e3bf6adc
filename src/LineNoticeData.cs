/// <summary>
/// Plain data holder for one notice: its text, type, rich-text flag, sn, start and finish.
/// </summary>
public class LineNoticeData
{
    public int sn;
    public long start;
    public long finish;
    public int type;
    public bool isUseRichText;
    public string notice;
}
