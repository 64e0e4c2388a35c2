/*
 * Window view that reports localized fields created at runtime. Nested containers forward their
 * events through AddContainer, and AddLocalizedField raises LocaleazableCreated with the component
 * that holds the new fields.
 */
using System;
using System.Collections.Generic;
using Pirates.UI.Views;
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class LocalizedWindowView : BaseWindowView, ILocalizeableView, ILocalizeableContainer
    {
        private Action<Component> _localeazableCreated;

        public static List<ALocalizedField> GetLocalizedFields(params object[] args)
        {
            List<ALocalizedField> list = new List<ALocalizedField>();

            foreach (object arg in args)
            {
                // The match is exact, so an array of a subtype of ALocalizedField is not added.
                if (arg.GetType().IsArrayOf<ALocalizedField>())
                {
                    list.AddRange((ALocalizedField[])arg);
                }

                if (arg is Component)
                {
                    list.AddRange((arg as Component).GetComponents<ALocalizedField>());
                    // Passing true also collects fields on inactive children.
                    list.AddRange((arg as Component).GetComponentsInChildren<ALocalizedField>(true));
                }
            }

            return list;
        }

        public Action<Component> LocaleazableCreated
        {
            // Exposed as a delegate property so that subscribers can use += and -=, which read the
            // delegate, combine it and write it back.
            get { return _localeazableCreated; }
            set { _localeazableCreated = value; }
        }

        public virtual IEnumerable<ALocalizedField> LocalizedFields
        {
            // Without the flag this returns fields on active children only, unlike
            // GetLocalizedFields.
            get { return GetComponentsInChildren<ALocalizedField>(); }
        }

        protected void AddLocalizedField(Component component)
        {
            _localeazableCreated.SafeInvoke(component);
        }

        protected void AddContainer(ILocalizeableContainer container)
        {
            container.LocaleazableCreated += AddLocalizedField;
        }

        protected void RemoveContainer(ILocalizeableContainer container)
        {
            container.LocaleazableCreated -= AddLocalizedField;
        }
    }
}
