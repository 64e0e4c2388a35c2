using Pirates.Utilities;
using UnityEngine;

namespace Pirates.UI.Windows
{

	/// <summary>
	/// Data for one search result row. Join and request are separate buttons, and only one is
	/// active.
	/// </summary>
	public class SearchClanItemEntity
	{
		public GerbEntity Gerb;
		public string Name;
		public string PowerTitle;
		public string Power;
		public string RegionTitle;
		public AsyncSprite RegionIcon;
		public string Region;
		public string TypeTitle;
		public string Type;
		public string MemberTitle;
		public string Member;

		public string Invite;
		public string Request;
		/// <summary>
		/// True means the join and request buttons keep their normal colors (the view hands the
		/// inverse to its shader switch); they stay clickable.
		/// </summary>
		public bool Grayscale;
		public bool JoinActive;
		public bool RequestActive;

		public int ClanId;
	}

}
