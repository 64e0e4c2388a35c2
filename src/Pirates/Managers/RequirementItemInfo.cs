/*
 * Data passed from CraftManager to the craft view: one CraftItemInfo per craftable item and one
 * RequirementItemInfo per requirement row.
 */
using System.Collections.Generic;
using Pirates.Types;
using UnityEngine;

namespace Pirates.Managers
{
	public class CraftItemInfo
	{
		public int Id;
		public AsyncSprite Icon;
		public string Name;
		public List<RequirementItemInfo> RequirementInfos;
		public string ChanceTitle;
		public string ChanceSecondTitle;
		public string ButtonCreateLabel;
		public string BuffTitle;
		public string BuffSecondTitle;
		public bool Valid;
		public bool ValidMaterials;
		public int HeroLevel;
		public string[] bestChanses;
		public Dictionary<int, Dictionary<int, string>> Buffs;

		public CraftItemInfo()
		{
			RequirementInfos = new List<RequirementItemInfo>();
		}
	}
	
	public class RequirementItemInfo
	{
		public int Id;
		public RequirementType Type;
		public AsyncSprite Icon;
		public string Name;
		public int Value;
		public string ValueFormat;
		public bool IsValide;
		public bool NeedX;
		

		/// <summary>
		/// Prefers the preformatted text, which CraftManager fills for resources, and falls back to
		/// the raw number.
		/// </summary>
		public string ValueString { get { return ValueFormat ?? Value.ToString();} }
	}
}
