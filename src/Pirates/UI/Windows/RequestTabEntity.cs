/*
 * Content for one request tab: its rows plus a warning string.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{

	public class RequestTabEntity
	{
		public string Warning;
		public List<RequestItemEntity> List;
	}

}
