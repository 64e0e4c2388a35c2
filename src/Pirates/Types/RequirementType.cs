/*
 * Requirement kinds with explicit hex values. Members 1 to 13 and HeroEnergy at 17 share numbers
 * and nearly all names with GameObjectType, though 8 is ItemsSet here rather than HeroItemsSet.
 * Members named UndefinedN fill every other value from 14 to 49, each name ending in its decimal
 * value, e.g. Undefined20 is 0x14.
 */
namespace Pirates.Types
{
	public enum RequirementType
	{
		None		= 0x00,
		Building	= 0x01,
		Unit		= 0x02,
		Spell		= 0x03,
		Card		= 0x04,
		Item		= 0x05,
		Hero		= 0x06,
		HeroItem	= 0x07,
		ItemsSet	= 0x08,
		Builder		= 0x09,
		Resource	= 0x0a,
		Researcher	= 0x0b,
		Clan		= 0x0c,
		Premium		= 0x0d,
		Undefined14	= 0x0E,
		Undefined15	= 0x0F,
		Undefined16	= 0x10,
		HeroEnergy	= 0x11,
		Undefined18	= 0x12,
		Undefined19	= 0x13,
		Undefined20	= 0x14,
		Undefined21	= 0x15,
		Undefined22	= 0x16,
		Undefined23	= 0x17,
		Undefined24	= 0x18,
		Undefined25	= 0x19,
		Undefined26	= 0x1A,
		Undefined27	= 0x1B,
		Undefined28	= 0x1C,
		Undefined29	= 0x1D,
		Undefined30	= 0x1E,
		Undefined31	= 0x1F,
		
		Undefined32	= 0x20,
		Undefined33	= 0x21,
		Undefined34	= 0x22,
		Undefined35	= 0x23,
		Undefined36	= 0x24,
		Undefined37	= 0x25,
		Undefined38	= 0x26,
		Undefined39	= 0x27,
		Undefined40	= 0x28,
		Undefined41	= 0x29,
		Undefined42	= 0x2A,
		Undefined43	= 0x2B,
		Undefined44	= 0x2C,
		Undefined45	= 0x2D,
		Undefined46	= 0x2E,
		Undefined47	= 0x2F,
		Undefined48	= 0x30,
		Undefined49	= 0x31,
		
		/// <summary>
		/// The two building-limit kinds take 50 and 51, directly after Undefined49 at 0x31.
		/// </summary>
		MaxBuildingsCount = 0x32,
		MaxBuildingsBaseCount = 0x33,
	}
}
