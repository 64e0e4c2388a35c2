/*
 * Keeps two counter bubbles on a view in step with the user's marches and garrisons. Mediate
 * stores the view, subscribes to the enemy march, own march and garrison change events, and draws
 * the initial counts. UnMediate drops the view and unsubscribes; Mediate has to come first,
 * because the handlers write to the stored view.
 */
using Injection;
using Pirates.UI.Views;
using Map;

namespace Pirates.UI.Mediators
{
    public sealed class PoolMarchGarrisonsBubbleMediator
    {
        [Inject] private MapUserMarchManager _mapUserMarchManager;
        
        private PoolMarchGarrisonsBubbleView _view;

        public void Mediate(object value)
        {
            // Throws InvalidCastException if value is of another type.
            _view = (PoolMarchGarrisonsBubbleView)value;

            _mapUserMarchManager.EnemyMarches.MARCHES_CHANGED += EnemyMarchesOnMarchesChanged;
            _mapUserMarchManager.Marches.MARCHES_CHANGED += MarchesOnMarchesChanged;
            _mapUserMarchManager.Garrisons.GARRISONS_CHANGED += GarrisonsOnGarrisonsChanged;
            
            // One call covers both march sources, because the march bubble shows enemy and own
            // marches summed.
            MarchesOnMarchesChanged();
            GarrisonsOnGarrisonsChanged();
        }

        public void UnMediate()
        {
            _view = null;

            _mapUserMarchManager.EnemyMarches.MARCHES_CHANGED -= EnemyMarchesOnMarchesChanged;
            _mapUserMarchManager.Marches.MARCHES_CHANGED -= MarchesOnMarchesChanged;
            _mapUserMarchManager.Garrisons.GARRISONS_CHANGED -= GarrisonsOnGarrisonsChanged;
        }

        private void GarrisonsOnGarrisonsChanged()
        {
            var garrisonsCount = _mapUserMarchManager.Garrisons.GarrisonsCount;
            _view.GarrisonsBubble.SetValue = garrisonsCount;
            _view.GarrisonsBubble.Visible = garrisonsCount > 0;
        }

        private void MarchesOnMarchesChanged()
        {
            // Example: 2 enemy marches and 3 own marches show 5; a total of 0 hides the bubble.
            var marchesCount = _mapUserMarchManager.EnemyMarches.GetEnemyMarchesCount()+ _mapUserMarchManager.Marches.GetMarchesCount();
            _view.MarchesBubble.SetValue = marchesCount;
            _view.MarchesBubble.Visible = marchesCount > 0;
        }
        private void EnemyMarchesOnMarchesChanged()
        {
            var marchesCount = _mapUserMarchManager.EnemyMarches.GetEnemyMarchesCount() + _mapUserMarchManager.Marches.GetMarchesCount();
            _view.MarchesBubble.SetValue = marchesCount;
            _view.MarchesBubble.Visible = marchesCount > 0;
        }
    }
}
