/*
 * Statistics tab holding a pool factory for its rows; its enable and disable hooks are empty.
 */
using UnityEngine;
using Core;
using Pirates.UI.Models;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public sealed class StatisticsAccountTabView : AccountTabView
	{
		[SerializeField]
		private global::Utilities.ComponentPoolFactory _statisticsPoolFactory;

		protected override void OnEnable()
		{
		}

		protected override void OnDisable()
		{
		}
	}
}
