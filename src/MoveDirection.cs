/// <summary>
/// Arm of the friend throw cross; None is the centre tile.
/// </summary>
public enum MoveDirection
{
	None,
	Left,
	Right,
	Up,
	Down,
}
