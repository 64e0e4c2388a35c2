/*
 * Content for the search tab: labels for the input, search button and empty state, plus the result
 * rows.
 */
using System.Collections.Generic;

namespace Pirates.UI.Windows
{

	public class SearchClanTabEntity
	{
		public string SearchText;
		public string DefaultSearchInput;
		public string EmptyText;
		public List<SearchClanItemEntity> List;
	}

}
