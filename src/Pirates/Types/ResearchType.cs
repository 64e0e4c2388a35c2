/*
 * Research kinds backed by int, contiguous from Unit at zero to HeroItem at three.
 */
namespace Pirates.Types
{
	public enum ResearchType : int
	{
		Unit		= 0x00,
		Spell		= 0x01,
		Mode		= 0x02,
		HeroItem	= 0x03
	}
}
