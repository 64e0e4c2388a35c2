/*
 * Two mediator bases for the menu. The non-generic one has virtual members that do nothing by
 * default. The generic one is bound to a view type T: it forwards show, animation and position
 * calls to its view, fills the view's name text from a localization key, and reports availability
 * from the current location's build and upgrade state. Mediate must run before Show or
 * AnimationShow, because both use the view without a null check.
 */
using System;
using Injection;
using MVC.Mediator;
using Locations;
using Locations.Logics;
using Locations.Managers;
using Pirates.Managers;
using Pirates.UI;
using Pirates.UI.GuiMenu;
using UnityEngine;
namespace Pirates.GuiMenu
{

    public abstract class GuiMenuMediatorBase 
    {
        protected GuiMenuMediatorBase()
        {

        }

        public LocationBuilding     Building { get; set; }
        public LocationBuilding[]   BuildingCollection { get; set; }

        public virtual void Mediate(object value) {}
        public virtual void UnMediate() { }
        public virtual void Dispose() { }
        /// <summary>
        /// Available by default; the generic base narrows this.
        /// </summary>
        public virtual bool IsAvailable() 
        { 
            return true;
        }
        public virtual void Show() { }

        public virtual void Hide() { }

        public virtual void AnimationShow(float delay, Vector2 from, Vector2 to) { }

        public virtual void UpdatePositionX(Single x) { }

        public virtual void AnimationHide() { }


        public virtual Size Size { get; internal set; }
    }

    public abstract class GuiMenuMediatorBase<T> :GuiMenuMediatorBase, IGuiMenuMediator<T>where T : GuiMenuViewBase
    {

        [Inject] private LocalizationManager            _localizationManager;
        [Inject] private LocationUpgradeLogic           _locationUpgradeLogic;
        [Inject] private LocationModel                  _locationModel;
        [Inject] private UILinkStorageManager _uiLinkStorageManager;

        private T _target;
        private UILinkKey _key;
        private readonly String _localizationKey;
        protected GuiMenuMediatorBase(String localizationKey)
        {
            _localizationKey = localizationKey;
        }
        protected abstract void ClickHandler();
        /// <summary>
        /// value must be a non-null T. The as-cast yields null for anything else, and the CLICK
        /// subscription would then throw.
        /// </summary>
        public override void Mediate(object value)
        {
            base.Mediate(value);
            _target = value as T;
            _target.CLICK += ClickHandler;
        }
        public T Target { get { return _target; } set { _target = value; } }

        /// <summary>
        /// Reads the size from the view, falling back to Size.Zero until a view is attached.
        /// </summary>
        public override Size Size 
        {
            get 
            {
                if (Target != null)
                    return Target.Size;
                return Size.Zero;
            }
        }

        public override void Show()
        {
            base.Show();
            Target.NameText = _localizationManager.Get(_localizationKey);
        }

        public override void AnimationShow(float delay, Vector2 from, Vector2 to)
        {
            base.AnimationShow(delay, from, to);
            Target.AnimationShow(delay, from, to);
        }


        public override void UpdatePositionX(Single x)
        {
            if (Target != null)
                Target.UpdatePositionX(x);
        }



        public override void AnimationHide()
        {
            base.AnimationHide();
            if (Target != null)
                Target.AnimationHide();
        }

        public override void UnMediate()
        {
            base.UnMediate();
            // Unlinks only when LinkUI stored a key other than None.
            if (_key != UILinkKey.None)
                _uiLinkStorageManager.Unlink(_key);
        }

        protected virtual bool IsBuild { get { return _locationModel.Current.Get<LocationBuildManager>().Contains(Building); } }

        protected virtual bool IsUpgrading
        {
            get
            {
                // True while Building is in the current location's build manager, or while the
                // location's upgrade logic has an entry for its ObjectId. IsAvailable negates
                // this, so the mediator is unavailable in either case.
                return IsBuild || _locationModel.Current.Get<LocationUpgradeLogic>().GetById(Building.ObjectId) != null;
            }
        }

        public override bool IsAvailable()
        {
            return !IsUpgrading;
        }

        protected void LinkUI(UILinkKey key)
        {
            _key = key;
            // Links the first Button among the view's children, with inactive ones included
            // because of the true argument. A view with no Button makes the [0] index throw.
            _uiLinkStorageManager.Link(key, Target.GetComponentsInChildren<UnityEngine.UI.Button>(true)[0]);
        }
    }
}
