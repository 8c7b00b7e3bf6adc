/// <summary>
/// A grid node with x and y, fields g and h, and a prev link. Clear resets everything but x and y
/// so the node can be reused.
/// </summary>
public class Node
{
	public int x;
	public int y;
	public int g;
	public int h;
	public Node prev;

	public Node(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public Node(Node prevNode, int x, int y)
	{
		this.prev = prevNode;
		this.x = x;
		this.y = y;
	}

	public void Clear()
	{
		this.prev = null;
		this.g = 0;
		this.h = 0;
	}
}
