/*
 * Writes the localized value through a format string into the Text, as argument zero.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public class LocalizedFormattedField : LocalizedField
	{
		[SerializeField]
		internal string _format;

		public string Format
		{
			get { return _format; }
			set { _format = value; }
		}

		public override string LocalizedValue
		{
			set 
			{ 
				if(_text == null) {
					_text = GetComponent<Text>();
				}
				_text.text = string.Format(_format, value); 
			}
		}
	}
}
