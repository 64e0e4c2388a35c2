/*
 * VIP levels numbered implicitly: Silver 0, which is the default, and Gold 1.
 */
namespace Pirates.UI.Entity
{
	public enum VIPStatus
	{
		Silver,
		Gold
	}
}
