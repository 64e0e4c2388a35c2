/*
 * Wraps an array of chapter summaries, each holding its campaign mission.
 */
namespace Net.Summary
{
	public class BaseChaptersSummary
	{
		public ChapterSummary[] chapters;
	}
}
