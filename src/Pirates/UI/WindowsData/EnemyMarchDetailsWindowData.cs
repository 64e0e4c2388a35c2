/*
 * Window data holding a single EnemyMarchModel, set once in the constructor and read-only
 * afterwards.
 */
using Pirates.Managers;
using Pirates.UI.Models;

namespace Pirates.UI.WindowsData
{
    public class EnemyMarchDetailsWindowData : WindowData
    {
        public readonly EnemyMarchModel Model;

        public EnemyMarchDetailsWindowData(EnemyMarchModel model)
        {
            Model = model;
        }
    }
}
