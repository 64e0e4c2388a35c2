/*
 * Two VIP tiers: Silver, the zero default, and Gold at 1.
 */
using Records;

namespace Types
{
	public enum VIPType
	{
		Silver,
		Gold
	}
}
