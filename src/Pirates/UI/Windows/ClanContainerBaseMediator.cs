/*
 * Shared base for the clan create window's tab mediators. Show casts WindowData into Data, which
 * becomes null for any other type, so subclasses reading Data depend on base.Show having run
 * first.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public abstract class ClanContainerBaseMediator : IClanTabMediator
    {
        public WindowData WindowData { get; set; }

        protected ClanCreateWindowData Data;

        public virtual void Initialize()
        {
        }

        public virtual void Show()
        {
            Data = WindowData as ClanCreateWindowData;
        }

        public virtual void Hide()
        {
        }

        public abstract void Dispose();
    }
}
