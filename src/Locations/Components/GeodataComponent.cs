
namespace Locations.Components
{
    /// <summary>
    /// Компонент геометрических данных объекта
    /// </summary>
    public class GeodataComponent : LocationObjectComponent
    {
        #region NonPublic
        /// <summary>
        /// Возможно ли разместить здание на этом месте
        /// </summary>
        private bool _available;
        #endregion

        #region Public
        /// <summary>
        /// Возможно ли разместить здание на этом месте
        /// </summary>
        public bool Available
        {
            get
            {
                // Set from outside; this component only stores the flag, and the hero house reads
                // it after a drag.
                return _available;
            }
            set
            {
                _available = value;
            }
        }
        #endregion
    }
}
