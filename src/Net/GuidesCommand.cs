/*
 * Hands both guide id arrays, completed and claimed, to GuideManager.Update in a single call;
 * Guides is the payload that carries them.
 */
using Pirates.Managers;

namespace Net
{
    public class GuidesCommand : INetCommand<Guides>
    {
        [Injection.Inject]
        private GuideManager _guideManager;

        public void Execute(Guides data)
        {
            _guideManager.Update(data.completed, data.claimed);
        }
    }

    public class Guides
    {
        public int[] completed;

        public int[] claimed;
    }
}
