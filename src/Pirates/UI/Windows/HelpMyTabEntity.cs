/*
 * Content for the my-help tab: two texts and the ClanHelpPlaceholderEntity rows to list.
 */
using Pirates.UI.Windows.Elements;
using System.Collections.Generic;
using UnityEngine;
/* Generated code */

namespace Pirates.UI.Windows
{
	public class HelpMyTabEntity
	{
		public string Help;
		public string EmptyText;
		public List<ClanHelpPlaceholderEntity> Items;
	}
}
