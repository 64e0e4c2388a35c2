/*
 * Exposes five inspector-assigned resource row views, one each for food, wood, ore, stone and
 * gold, read-only, so that callers can reach each row by name.
 */
using UnityEngine;

namespace Pirates.UI.Views
{
	public class SendResourcePBContainerView : MonoBehaviour
	{
		public SendResourcePBView Food
		{
			get
			{
				return _food;
			}
		}

		public SendResourcePBView Wood
		{
			get
			{
				return _wood;
			}
		}

		public SendResourcePBView Ore
		{
			get
			{
				return _ore;
			}
		}

		public SendResourcePBView Stone
		{
			get
			{
				return _stone;
			}
		}

		public SendResourcePBView Gold
		{
			get
			{
				return _gold;
			}
		}

		[SerializeField]
		private SendResourcePBView _food;

		[SerializeField]
		private SendResourcePBView _wood;

		[SerializeField]
		private SendResourcePBView _ore;

		[SerializeField]
		private SendResourcePBView _stone;

		[SerializeField]
		private SendResourcePBView _gold;
	}
}
