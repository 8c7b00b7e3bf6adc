/// <summary>
/// Dice configuration; DICE_6 is zero and therefore the default value.
/// </summary>
public enum DiceMode
{
	DICE_6,
	DICE_4,
	DICE_4x2,
}
