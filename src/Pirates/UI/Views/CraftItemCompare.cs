/*
 * Orders requirement rows hero first, then resources, then other types. Rows of the same type sort
 * by Id, and two different other types compare as equal.
 */
using System.Collections.Generic;
using Pirates.Types;

namespace Pirates.UI.Views
{
	public class CraftItemCompare : IComparer<Managers.RequirementItemInfo>
	{
		public static CraftItemCompare Default = new CraftItemCompare();

		public int Compare(Managers.RequirementItemInfo x, Managers.RequirementItemInfo y)
		{
			if (x.Type == y.Type) return x.Id.CompareTo(y.Id);
			if (x.Type == RequirementType.Hero) return -1;
			if (y.Type == RequirementType.Hero) return 1;
			if (x.Type == RequirementType.Resource) return -1;
			if (y.Type == RequirementType.Resource) return 1;
			return 0;
		}
	}
}
