/*
 * Data record for one social-network friend, identified by the uid set in the constructor.
 */
namespace Integration
{
	public class SocialFriend
	{
		public int gameId;
		public string name;
		public int level;
		public string uid;
		
		public string first_name;
		public string last_name;
		public string photoUrl;
		
		public SocialFriend(string uid)
		{
			this.uid = uid;
		}


	}
}
