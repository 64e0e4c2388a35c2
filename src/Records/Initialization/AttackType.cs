/*
 * Starts at USUAL = 1, so default(AttackType) is 0, which matches no member.
 */
using UnityEngine;

namespace Records.Initialization
{
	public enum AttackType
	{
		USUAL = 1,
		ACCURATE = 2,
		REINFORCED = 3,
	}
}
