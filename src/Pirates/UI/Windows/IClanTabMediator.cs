/*
 * Contract for a clan tab mediator: settable window data plus the calls Initialize, Show, Hide and
 * Dispose.
 */
using UnityEngine;
using Pirates.Utilities;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Windows
{
	public interface IClanTabMediator
	{

		Pirates.Managers.WindowData WindowData {get;set;}

		void Initialize();
		void Show();
		void Hide();
		void Dispose();
	}
}
