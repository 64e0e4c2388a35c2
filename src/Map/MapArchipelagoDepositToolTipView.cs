/*
 * A UI component for a deposit bubble, wired in the inspector. It exposes setters for the level
 * text, timer text and visibility, marker sprite and resource icon. The resource icon is shown by
 * activating one image in the icon array and hiding the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities.ExtensionsMethods;

namespace Map
{
	public class MapArchipelagoDepositToolTipView : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("1-Gems, 2-Food, 3-Wood, 4-Iron, 5-Stone, 6-Gold")]
		private Image[] _icons;

		[SerializeField] private Image _marker;
		[SerializeField] private Text _level;
		[SerializeField] private Text _time;
		[SerializeField] private GameObject _timer;
		
		public string Level
		{
			get { return _level.text; }
			set { _level.text = value; }
		}

		public string Time
		{
			get { return _time.text; }
			set { _time.text = value; }
		}

		/// <summary>
		/// SetActive is called only when the state actually changes.
		/// </summary>
		public bool IsTimer
		{
			get { return _timer.activeSelf; }
			set
			{
				if (_timer.activeSelf != value)
				{
					_timer.SetActive(value);
				}
			}
		}

		/// <summary>
		/// The resource id is mapped to an array index, and each non-null icon is activated only
		/// when its slot matches. For example, id 3 gives index 2, so the third image is shown and
		/// the others are hidden. Nothing changes unless the index passes IsIndexInRange.
		/// </summary>
		public int ResourceIcon
		{
			set
			{
				int index = GetIconIndex(value);
				if (!_icons.IsNullOrEmpty() && _icons.IsIndexInRange(index))
				{
					for (int i = 0; i < _icons.Length; i++)
					{
						if (!_icons[i]) continue;
						_icons[i].gameObject.SetActive(i == index);
					}
				}
			}
		}

		public AsyncSprite Marker
		{
			set
			{
				if (_marker)
				{
					_marker.SetSprite(value);
				}
			}
		}
		
		/// <summary>
		/// Maps ids 1 to 6 onto indices 0 to 5, and any other id returns -1.
		/// </summary>
		private int GetIconIndex(int index)
		{
			var icon = -1;
			if (index == 1)
			{
				icon = 0;
			}
			else if (index == 2)
			{
				icon = 1;
			}
			else if (index == 3)
			{
				icon = 2;
			}
			else if (index == 4)
			{
				icon = 3;
			}
			else if (index == 5)
			{
				icon = 4;
			}
			else if (index == 6)
			{
				icon = 5;
			}
			return icon;
		}
	}
}
