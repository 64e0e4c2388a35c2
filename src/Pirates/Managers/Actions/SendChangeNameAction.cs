using Common.Data;
using Injection;
using Net;
using Pirates.UI.Strategies;

namespace Pirates.Managers.Actions
{
    /// <summary>
    /// Sends a rename through its strategy and waits for the server's answer: a name the strategy
    /// applies completes it, an empty name of its kind fails it.
    /// </summary>
    public class SendChangeNameAction : ActionBase
    {
        [Inject]
        private ChangeNameManager _changeNameManager;

        private readonly ChangeNameStrategy _strategy;
        private readonly ItemLevelCount _item;
        private readonly string _newName;

        public SendChangeNameAction(ChangeNameStrategy strategy, ItemLevelCount item, string newName)
        {
            _strategy = strategy;
            _item = item;
            _newName = newName;
        }

        public override bool Do()
        {
            _changeNameManager.NAME_CHANGED += OnNameChanged;
            _strategy.ChangeName(_item, _newName);
            return false;
        }

        private void OnNameChanged(string newName, ChangeNameType type)
        {
            bool isError;
            if (_strategy.OnNameChanged(type, newName, out isError))
            {
                Complete(true);
            }
            else if (isError)
            {
                Complete(false);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _changeNameManager.NAME_CHANGED -= OnNameChanged;
        }
    }
}
