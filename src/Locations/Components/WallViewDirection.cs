namespace Locations.Components
{
	/// <summary>
	/// No member has the value 0, so default(WallViewDirection) matches none of them.
	/// </summary>
	public enum WallViewDirection
	{
		// Нет заданного состояния
		NotSet = -1,
		// Нет стен
		One = 1,
		// Левая стена
		Left = 2,
		// Правая стена
		Right = 3,
		// Выход с левой стороны
		LeftEdge = 4,
		// Выход с правой стороны
		RightEdge = 5,
		// Все стены
		All = 6,
	}
}
