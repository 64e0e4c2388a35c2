/*
 * Lot categories with explicit, contiguous values from None at zero through Action at six.
 */
using System;

namespace Pirates.Types
{
	public enum LotType
	{
		None		= 0,
		Base		= 1,
		Standart	= 2,
		Useless		= 3,
		Season		= 4,
		Trigger		= 5,
		Action		= 6
	}
}
