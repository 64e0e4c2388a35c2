/*
 * Plain data for one help row, copied by ClanHelpPlaceholder.SetContent. Value and MaxValue set
 * the slider and the "value/max" text.
 */
using UnityEngine;
using UnityEngine.UI;
/* Generated code */

namespace Pirates.UI.Windows.Elements
{
	public class ClanHelpPlaceholderEntity
	{
		public int UserId;
		public long HelpId;
		public string Name;
		public string Description;
		public int Value;
		public int MaxValue;
		public string ActionName;
	}
}
