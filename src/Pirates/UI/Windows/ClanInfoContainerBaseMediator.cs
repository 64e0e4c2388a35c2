/*
 * Base for clan window tab mediators. Show casts the assigned WindowData into Data as
 * ClanWindowData, so a caller sets WindowData before Show, and subclasses call base.Show first.
 */
using Pirates.Managers;

namespace Pirates.UI.Windows
{
    public abstract class ClanInfoContainerBaseMediator : IClanTabMediator
    {
        protected ClanWindowData Data;

        #region IClanTabMediator implementation
        public virtual void Initialize ()
        {
        }

        public virtual void Show ()
        {
            Data = WindowData as ClanWindowData;
        }

        public virtual void Hide ()
        {
        }

        public abstract void Dispose ();

        public WindowData WindowData { get; set; }
        #endregion
    }
}
