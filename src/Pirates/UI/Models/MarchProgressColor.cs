/*
 * March progress colours: Orange 0, the default, then Green 1, Red 2, Blue 3.
 */
namespace Pirates.UI.Models
{
	public enum MarchProgressColor
	{
		Orange 		= 0x00,
		Green 		= 0x01,
		Red 		= 0x02,
		Blue		= 0x03
	}
}
