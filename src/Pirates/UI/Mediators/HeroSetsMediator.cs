/*
 * Tab mediator whose lifecycle overrides do nothing: mediating, showing or hiding it leaves its
 * view untouched, and the base OnShow and OnHide are not called.
 */
using Injection;
using Pirates.UI.Types;
using Pirates.UI.WindowsData;
using Types;
using Pirates.Managers;
using UnityEngine;
using Common.Data;
using Pirates.UI.Views;

namespace Pirates.UI.Mediators
{
	public class HeroSetsMediator : TabMediator
	{
		public HeroSetsMediator () : base()
		{
		}

		public override void Mediate (HeroBaseView view)
		{
		}
	
		public override void UnMediate ()
		{
		}
	
		public override void OnShow ()
		{
		}
	
		public override void OnHide ()
		{
		}
	
		private void UpdateView()
		{

		}
	}
}
