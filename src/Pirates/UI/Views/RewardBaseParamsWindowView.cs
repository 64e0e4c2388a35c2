/*
 * Lists buff rewards followed by purchase goods as rows cloned from a template, then resizes the
 * window to fit them. Each Show clears the old rows, resets the window to its base height, and
 * adds one row per buff and then one per good. After a forced layout rebuild it sets the height to
 * the base plus the content's preferred height.
 */
using System.Collections.Generic;

using Common.Data;

using MVC;

using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;

using Records;

using UnityEngine;
using UnityEngine.UI;

using Utilities;

namespace Pirates.UI.Views
{
    public class RewardBaseParamsWindowView : BaseWindowView
    {
        [SerializeField] private ServerRewardWindowParamsView _item;
        [SerializeField] private RectTransform _windowContent;
        [SerializeField] private LayoutGroup _content;

        private float _height = 0;
        protected override void OnEnable()
        {
            base.OnEnable();
            // The base height is captured on the first enable and reused each time Show resizes the window.
            if (_height == 0)
                _height = _windowContent.rect.height;
        }

        public void Show(List<BuffReward> buffs, List<BuyCost> goods)
        {
            MVC.Log.Info(Channel.DescriptionThing, string.Format("[RewardBaseParamsWindowView] Show"));
            //remove old items
            while(_content.gameObject.transform.childCount > 0)
            {
                // Each child is detached before destruction because Unity's destroy is deferred;
                // without SetParent(null) childCount would not drop and this loop would not end.
                var obj = _content.gameObject.transform.GetChild(0);
                obj.SetParent(null);
                GameObject.DestroyObject(obj.gameObject);
            }
            // Resets to the base height so repeated Show calls do not accumulate extra height.
            _windowContent.sizeDelta = new Vector2(_windowContent.rect.width, _height);

            //bonuses
            foreach(var buff in buffs)
            {
                // Buffs and goods build the row entity through different constructors; the rest of
                // the row setup is identical.
                var param = new ServerRewardWindowParamsItemEntity(buff);
                MVC.Log.Info(Channel.DescriptionThing, string.Format("[RewardBaseParamsWindowView] Show: {0}", param.title.Get()));
                var obj = Instantiate(_item.gameObject);
                obj.transform.SetParent(_content.transform);
                obj.transform.localScale = Vector3.one;
                var view = obj.GetComponent<ServerRewardWindowParamsView>();
                view.SetData(param);
            }

            //offers
            foreach(var good in goods)
            {
                var param = new ServerRewardWindowParamsItemEntity(good);
                MVC.Log.Info(Channel.DescriptionThing, string.Format("[RewardBaseParamsWindowView] Show: {0}", param.title.Get()));
                var obj = Instantiate(_item.gameObject);
                obj.transform.SetParent(_content.transform);
                obj.transform.localScale = Vector3.one;
                var view = obj.GetComponent<ServerRewardWindowParamsView>();
                view.SetData(param);
            }

            // Forces the layout to compute now so preferredHeight reflects the rows just added.
            // Example: base height 200 and content preferred height 150 give a window height of
            // 350.
            LayoutRebuilder.ForceRebuildLayoutImmediate(_content.transform as RectTransform);
            _windowContent.sizeDelta = new Vector2(_windowContent.rect.width, _height + _content.preferredHeight);
        }
    }
}
