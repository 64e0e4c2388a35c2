/*
 * Wrapper carrying the list of quest chapters as one record.
 */
namespace Records.Initialization {
    public class InfoBaseQuestsRecord {
        public ChapterRecord[] chapters;
    }
}
