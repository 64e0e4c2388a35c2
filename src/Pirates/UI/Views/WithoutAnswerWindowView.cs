/*
 * Window view that builds inbox entries by cloning an item prefab into a wrapper.
 */
#region

using Common.Utilities;
using Pirates.InBoxWindow;
using UnityEngine;
using Logger = Common.Utilities.Logger;

#endregion

namespace Pirates.UI.Views
{
    public class WithoutAnswerWindowView : BaseWindowView
    {
        #region Variables Inspector

        [SerializeField]
        private GameObject _itemWrapper;

        [SerializeField]
        private InBoxItemView _boxItem;
        
        #endregion

        #region Methods

        /// <summary>
        /// Clones _boxItem, fills it and parents it under _itemWrapper, then returns it as the
        /// interface. On any exception it logs and returns null, so callers must check the result.
        /// </summary>
        public IInBoxItemView CreateItem(Message message)
        {
            try
            {
                var instance = Instantiate(_boxItem);
                instance.SetData(message);
                instance.SetParent(_itemWrapper.transform);
                return instance;
            }
            catch (System.Exception e)
            {
                Logger.LogException(e);
                return null;
            }
        }

        #endregion
    }
}
