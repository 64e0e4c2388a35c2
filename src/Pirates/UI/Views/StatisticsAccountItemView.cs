/*
 * Statistics row holding a pool factory for its sub-items and a name text, with no logic of its
 * own.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
	public sealed class StatisticsAccountItemView : MonoBehaviour 
	{
		[SerializeField]
		private ComponentPoolFactory _statisticsSubItemsPoolFactory;
		[SerializeField]
		private Text _txtСharacteristicName;
	}
}
