/*
 * Arrow directions with explicit signed values: Down 0, Up 180, Left -90, Right 90, so casts must
 * allow negative ints.
 */
namespace Pirates.Tutorial
{
	public enum ArrowDirection
	{
		Down  = 0,
		Up    = 180,
		Left  = -90,
		Right = 90
	}
}
