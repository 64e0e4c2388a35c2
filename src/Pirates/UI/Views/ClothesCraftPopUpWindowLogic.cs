/*
 * Pairs a window data type naming the popup state (Rune or Craft) with the mediator that localizes
 * the popup for that state. ShowStart reads the state, gets the keys from the view, localizes each
 * and writes them back, then subscribes to the action button; HideStart unsubscribes. Only the
 * Rune state reacts to the action button, by opening the research tree window.
 */
using System.Collections.Generic;
using System.Text;
using Pirates.Managers;

namespace Pirates.UI.Views
{
    public class ClothesCraftPopUpWindowData : WindowData
    {
        public const string RuneState = "Rune";
        public const string CraftState = "Craft";
        public readonly string State;

        public ClothesCraftPopUpWindowData(string state)
        {
            State = state;
        }

        /// <summary>
        /// Shared instances for the two states, so callers need not construct the data themselves.
        /// </summary>
        public static readonly ClothesCraftPopUpWindowData RunesData = new ClothesCraftPopUpWindowData(RuneState);
        public static readonly ClothesCraftPopUpWindowData CraftData = new ClothesCraftPopUpWindowData(CraftState);
    }

    public sealed class ClothesCraftPopUpMediator : LocalizedWindowMediator<ClothesCraftPopUpView>
    {
        public ClothesCraftPopUpMediator()
        {
        }

        public override void ShowStart()
        {
            base.ShowStart();

            var state = (Data as ClothesCraftPopUpWindowData).State;

            var localKeys = Target.GetKeys(state);

            var localizedValues = new Dictionary<string, string>();
            // Keys must be distinct, since Dictionary.Add throws when two labels hold the same
            // key.
            foreach (var key in localKeys)
                localizedValues.Add(key, _localizationManager.Get(key));

            Target.SetData(localizedValues);
            Target.OnBtnActionClick += OnBtnActionClick;
        }

        public override void HideStart()
        {
            base.HideStart();

            Target.OnBtnActionClick -= OnBtnActionClick;
        }

        private void OnBtnActionClick()
        {
            // исследовать
            var windowDataState = Data as ClothesCraftPopUpWindowData;

            // The Craft state, or data of another type, makes the action button do nothing here.
            if (windowDataState != null && windowDataState.State == ClothesCraftPopUpWindowData.RuneState)
            {
                var windowData = new WindowsData.ResearchWindowTreeData(UIText.Education);
                // The PathWindow carries this popup's Id and Data along to the research window.
                _windowManager.Open(WindowId.RESEARCH_THREE_WINDOW, windowData, new PathWindow { Id = Id, data = Data });
            }
        }
    }
}
