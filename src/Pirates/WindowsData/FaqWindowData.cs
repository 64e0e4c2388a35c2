/*
 * Plain data shapes for an FAQ window: topics, each with an id, a name and its questions, and
 * questions, each with an id and a name, all held in public fields.
 */
using Pirates.Managers;

namespace Pirates.WindowsData
{
    public class FaqWindowData : WindowData
    {
        public FaqTopicData[] Topics;
    }

    public class FaqTopicData
    {
        public int TopicId;
        public string Name;
        public FaqQuestionData[] _questions;
    }

    public class FaqQuestionData
    {
        public int QuestionId;
        public string _questionName;
    }
}
