/*
 * Window data that carries a selected ReinforcementModel into the reinforcement detail window.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.WindowsData
{
	public sealed class ReinforcementWindowData : WindowData
	{
		public readonly ReinforcementModel Model;

		public ReinforcementWindowData(ReinforcementModel model)
		{
			Model = model;
		}
	}
}
