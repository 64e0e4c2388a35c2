/*
 * Backs the go-to-coordinates window: ShowStart fills the labels and clears any error look, and a
 * Navigate click validates the typed point before closing the window and moving the map there.
 * Handlers are attached in Mediate and removed in UnMediate before the base teardown.
 */
namespace Pirates.UI.Mediators
{
    using Injection;
    using Map;
    using Pirates.Managers;
    using UI.Views;
    using UnityEngine;

    public class MapMoveCoordinatesWindowMediator : BaseWindowMediator<MapMoveCoordinatesWindowView>
    {
        [Inject]
        private IWindowsManager _windowsManager;

        [Inject]
        private MapManager _mapManager;

        [Inject]
        private LocalizationManager _localization;

        public override void Mediate(object value)
        {
            base.Mediate(value);
            Target.NAVIGATE_TO += Target_NAVIGATE_TO;
            Target.CANCEL += Target_CANCEL;
        }

        public override void UnMediate()
        {
            Target.NAVIGATE_TO -= Target_NAVIGATE_TO;
            Target.CANCEL -= Target_CANCEL;
            base.UnMediate();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            Target.TitleLabel = _localization.Get(UIText.MAP_GO_TO_SELL_UP);
            Target.SubTitle = _localization.Get(UIText.MAP_GO_TO_SELL);
            Target.MoveLabel = _localization.Get(UIText.Move);
            Target.CancelLabel = _localization.Get(UIText.Cancel);
            Target.SetNormal();
        }

        private void Target_CANCEL()
        {
            Close(false);
        }

        private void Target_NAVIGATE_TO(Point coords)
        {
            Target.SetNormal();
            // SetNormal first clears the previous attempt's marks; empty fields are checked apart
            // from the point because the view parses an empty field to 0.
            if (!_mapManager.IsCorrectCoords(coords) || Target.IsEmptyX || Target.IsEmptyY)
            {
                Target.SetError();
                if (Target.IsEmptyX || !InRange(coords.x, 0, _mapManager.Size.width))
                {
                    Target.SetErrorX();
                }

                if (Target.IsEmptyY || !InRange(coords.y, 0, _mapManager.Size.height))
                {
                    Target.SetErrorY();
                }

                Target.SubTitle = _localization.Get(UIText.ERR_MAP_GO_TO_SELL);
                return;
            }

            Target.SubTitle = _localization.Get(UIText.MAP_GO_TO_SELL);
            _windowsManager.Close(Id, false);
            _mapManager.NavigateTo(coords, false);
        }

        /// <summary>
        /// Both ends are inclusive; example: width 500 and x 500 count as in range, so that axis is
        /// not marked even when IsCorrectCoords rejects the point.
        /// </summary>
        private bool InRange(int value, int left, int right)
        {
            return (value >= left) && (value <= right);
        }
    }
}
