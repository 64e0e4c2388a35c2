
/*
 * Single-member enum: Shift is 0 and therefore also the default value.
 */
namespace Pirates.Utilities
{
	public enum HashType { Shift, }
}
