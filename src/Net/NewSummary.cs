/*
 * Describes one news entry: short and full names, descriptions, two images, a date string and a
 * read flag.
 */
namespace Net
{
	public class NewSummary
	{
		public int id;

		public string nameShort;

		public string name;

		public string descriptionShort;

		public string description;

		public string imageSmall;

		public string image;

		public string date;

		public bool isRead;
	}
}
