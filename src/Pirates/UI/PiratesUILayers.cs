/*
 * Game-side UI layer set whose constructor only calls the base UILayers constructor.
 */
using MVC.Unity;
using Pirates.UI.Mediators;
using UnityEngine;

namespace Pirates.UI
{
	#region PiratesUILayers

	public class PiratesUILayers : MVC.Unity.UILayers, MVC.Unity.IUILayers
	{
		public PiratesUILayers()
			: base()
		{
		}
	}
	#endregion
}
