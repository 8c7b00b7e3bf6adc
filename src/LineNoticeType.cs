/// <summary>
/// Line notice kind: none, normal or maintenance, numbered zero to two.
/// </summary>
public enum LineNoticeType{
	none,
	normal,
	maintenance
}
