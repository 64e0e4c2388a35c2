/*
 * Carries the question id into the FAQ answer window; the id is fixed at construction and exposed
 * read-only.
 */
using Pirates.Managers;

namespace Pirates.UI.WindowsData
{
    public class FaqAnswerWindowData : WindowData
    {
        string _questionId;

        public FaqAnswerWindowData(string questionId)
        {
            _questionId = questionId;
        }

        public string QuestionId
        {
            get
            {
                return _questionId;
            }
        }
    }
}
