/*
 * Colour index for favourites, Blue at 0 through Violet at 4.
 */
namespace Map
{
	public enum FavouriteIndex
	{
		Blue,
		Red,
		Green,
		Yellow,
		Violet
	}
}
