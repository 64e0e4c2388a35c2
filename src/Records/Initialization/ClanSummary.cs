/*
 * Clan data with its members, plus member lookup by id and in-place sorting of the members array.
 */
namespace Records.Initialization
{
	using System;
	using Pirates;
	
	public class ClanMemberRecord
	{
		public int id;
		public string name;
		public string icon;
		public int status;
		public int level;
		public int rating;
		public bool isOnline;
		public int lastOnline;
		public Point coords;
	}
	
	[Serializable]
	public class ClanSummary
	{
		public int id;
		public string name;
		public string description;
		public string icon;
		public int rating;
		public ClanType type;
		public string region;
		public int requiredRating;
		public ClanMemberRecord[] members;
		public int serverId;
	    
	    public ClanMemberRecord GetMember(int userId)
	    {
	        // Linear scan that returns null for an unknown id; members must be non-null.
	        for (int i = 0; i < members.Length; i++)
	        {
	            if (members[i].id == userId)
	                return members[i];
	        }
	        return null;
	    }

        public void SortMemebers()
        {
            Array.Sort(members, Sort);
        }

	    /// <summary>
	    /// Orders by rating descending and breaks ties by name using the invariant culture: ratings
	    /// 50, 80, 80 with names Cy, Bo, Al give Al, Bo, then Cy.
	    /// </summary>
	    private int Sort(ClanMemberRecord a, ClanMemberRecord b)
	    {
	        if (a.rating == b.rating)
	        {
	            return StringComparer.InvariantCulture.Compare(a.name, b.name);
	        }
	        return a.rating > b.rating ? -1 : 1;
	    }
	}
}
