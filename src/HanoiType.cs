/// <summary>
/// The three stacks of the board; PlayerData uses the names in its stack keys.
/// </summary>
public enum HanoiType
{
	A,
	B,
	C,
}
