/*
 * Carries what the object-replacing popup needs: the icon, the nominal text, a remaining-time
 * callback, a confirm callback, the active boost, and four localized strings.
 */
using System;
using UnityEngine;

using Pirates.Managers;

namespace Pirates.UI.ObjectReplace.Data
{
    public class ObjectReplaceData : WindowData
    {
        public AsyncSprite Icon { get; set; }
        public string Nominal { get; set; }

        public Func<float> ProgressAction;
        public Action OnConfirmAction { get; set; }
        public BoostItem ActiveBoost { get; set; }
    }

    public class ObjectReplaceLocalization : OverrodeOperator
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Question { get; set; }
        public string ButtonText { get; set; }
    }
}
