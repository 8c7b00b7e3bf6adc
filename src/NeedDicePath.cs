/// <summary>
/// One route of a TargetNodePathList toward its target node.
/// </summary>
public class NeedDicePath
{
}
