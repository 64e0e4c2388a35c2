/*
 * Statistics colours: Normal 0, the default, then Red 1 and Yellow 2.
 */
namespace Pirates.UI.Models
{
	public enum StatisticsColor
	{
		Normal 	= 0x00,
		Red		= 0x01,
		Yellow	= 0x02
	}
}
