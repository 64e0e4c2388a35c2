/*
 * Shows the FAQ topic list and opens the answer window for a clicked question. Mediate subscribes
 * to the view's question clicks and fills the view once from the whole FAQ collection. UnMediate
 * drops that subscription. ShowEnd sets the localized title on every show.
 */
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class FaqWindowMediator : BaseWindowMediator<FaqWindowView>
    {
        [Injection.Inject]
        public FaqRecordMap _faqRecordMap;

        [Injection.Inject]
        LocalizationManager _localizationManager;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.QUESTION_CLICK += OnQuestionClick;
            SetFaqData(_faqRecordMap.GetCollection());
        }

        public override void UnMediate()
        {
            base.UnMediate();
            Target.QUESTION_CLICK -= OnQuestionClick;
        }

        public override void ShowEnd()
        {
            base.ShowEnd();
            Target.TitleLabel = _localizationManager.Get("how_to_play");
        }

        void SetFaqData(FaqTopicRecord[] data)
        {
            // A null or empty collection leaves the view untouched, so no topics are built.
            if(data != null && data.Length > 0)
            {
                Target.SetData(data);
            }
        }

        void OnQuestionClick(string id)
        {
            // The id is the question text raised by FaqQuestionItemView; the answer window uses it
            // both as the lookup key and as its title.
            _windowManager.Open(true, WindowId.FAQ_ANSWER, new FaqAnswerWindowData(id));
        }
    }
}
