using Records.Initialization;
using Pirates.Managers;

namespace Records
{
	/// <summary>
	/// None is 0 and is the default; the other members are implicitly 1 to 3.
	/// </summary>
	public enum DepositType
	{
		/// <summary>
		/// NONE
		/// </summary>
		None,
		/// <summary>
		/// BASE
		/// </summary>
		Base,
		/// <summary>
		/// NPC
		/// </summary>
		Npc,
		/// <summary>
		/// EVENT
		/// </summary>
		Event
	}
}
