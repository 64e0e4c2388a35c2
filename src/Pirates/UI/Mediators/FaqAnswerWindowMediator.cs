/*
 * Fills the FAQ answer window with the answers to one question and recycles them when it hides.
 * Mediate hands the view the managers it needs for image rows. ShowEnd looks up the answer records
 * for the question id in the window data and passes them to the view. HideEnd sends the shown rows
 * back to the view's pools.
 */
using Pirates.Managers;
using Pirates.Records;
using Pirates.UI.Views;
using Pirates.UI.WindowsData;

namespace Pirates.UI.Mediators
{
    public class FaqAnswerWindowMediator : BaseWindowMediator<FaqAnswerWindowView>
    {
        [Injection.Inject]
        LoadSpritesManager _loadSpritesManager;
        [Injection.Inject]
        LocalizationManager _localizationManager;

        [Injection.Inject]
        FaqRecordMap _faqRecordMap;

        FaqAnswerWindowData _data;

        public override void Mediate(object value)
        {
            base.Mediate(value);

            Target.Initialize(_loadSpritesManager, _localizationManager);
        }

        public override void ShowEnd()
        {
            base.ShowEnd();

            // Data must be a FaqAnswerWindowData, as FaqWindowMediator creates on a question
            // click; any other type makes this cast throw.
            _data = (FaqAnswerWindowData)Data;
            var answers = _faqRecordMap.GetAnswerQuestion(_data.QuestionId);

            Target.SetContent(answers);
            // The title is the question id as given, with no localization lookup.
            Target.TitleLabel = _data.QuestionId;
        }

        public override void HideEnd()
        {
            base.HideEnd();
            Target.ClearAnswers();
        }
    }
}
