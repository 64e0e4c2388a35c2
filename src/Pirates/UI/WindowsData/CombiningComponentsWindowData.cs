/*
 * Window data that opens the combining window for one ItemTypes value, which can still be changed
 * after creation; ToString includes it for logging.
 */
using Types;

namespace Pirates.UI.WindowsData
{
	public class CombiningComponentsWindowData : Managers.WindowData
	{
		private ItemTypes _type;

		public CombiningComponentsWindowData(ItemTypes type)
		{
			this._type = type;
		}

		public ItemTypes Type
		{
			get
			{
				return _type;
			}
			set
			{
				_type = value;
			}
		}
		
		public override string ToString()
		{
			return string.Format("[CombiningComponentsWindowData] {0}", this._type);
		}
	}
}
