/*
 * Keeps a window's text in the current locale while the window is shown. It refreshes every
 * localized field of the view, plus any fields a container view reports later, whenever the locale
 * changes. HideStart undoes the subscriptions made in ShowStart and forgets the reported fields.
 */
using System.Collections.Generic;
using Injection;
using Pirates.UI.Views;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.Managers
{
    public abstract class LocalizedWindowMediator<T> : BaseWindowMediator<T>
        where T : BaseWindowView, ILocalizeableView
    {
        [Inject] protected LocalizationManager _localizationManager;

        /// <summary>
        /// Holds fields reported after showing; it is a set, so a field reported twice is refreshed
        /// once.
        /// </summary>
        private readonly HashSet<ALocalizedField> _fields;

        public LocalizedWindowMediator()
        {
            _fields = new HashSet<ALocalizedField>();
        }

        public override void ShowStart()
        {
            base.ShowStart();
            _localizationManager.LocalizationChanged += OnLocalizationChanged;

            // The subscription only catches later changes, so the current values are applied once
            // here.
            UpdateLocalizedValues();

            if (Target is ILocalizeableContainer)
            {
                (Target as ILocalizeableContainer).LocaleazableCreated += OnLocalizeFieldsCreated;
            }
        }

        public override void HideStart()
        {
            base.HideStart();

            _fields.Clear();
            _localizationManager.LocalizationChanged -= OnLocalizationChanged;

            if (Target is ILocalizeableContainer)
            {
                (Target as ILocalizeableContainer).LocaleazableCreated -= OnLocalizeFieldsCreated;
            }
        }

        private void OnLocalizeFieldsCreated(Component component)
        {
            List<ALocalizedField> aLocalizedField = LocalizedWindowView.GetLocalizedFields(component);

            foreach (ALocalizedField child in aLocalizedField)
            {
                // Each new field gets its text at once and is then kept for later locale changes.
                child.LocalizedValue = _localizationManager.Get(child.Key);
                _fields.Add(child);
            }
        }

        private void OnLocalizationChanged()
        {
            UpdateLocalizedValues();
        }

        protected virtual void UpdateLocalizedValues()
        {
            foreach (ALocalizedField field in Target.LocalizedFields)
            {
                field.LocalizedValue = _localizationManager.Get(field.Key);
            }

            // Fields found on the view and fields reported later are both refreshed on every
            // change.
            foreach (ALocalizedField field in _fields)
            {
                field.LocalizedValue = _localizationManager.Get(field.Key);
            }
        }
    }
}
