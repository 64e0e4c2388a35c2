/* Generated code */
using Pirates.Managers;
namespace Pirates.UI.Windows
{
	/// <summary>
	/// Window data for editing an emblem. The mediator reads GerbKey and rewrites it.
	/// </summary>
	public class ClanEditGerbWindowData : WindowData
	{
		public string GerbKey;
	}
}
