/*
 * Wraps an array of news entries, each described by NewSummary.
 */
using Net;

namespace Net
{
	public class NewsSummary
	{
		public NewSummary[] news;
	}
}
