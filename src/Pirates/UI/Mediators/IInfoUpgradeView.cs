/*
 * Contract exposing the parts of an upgrade info view as read-only properties: four container
 * views, plus MovinNewUserContainer as a GameObject and MovinNewUserText as a Unity UI Text.
 */
using Pirates.UI.Views;
using UnityEngine.UI;
using UnityEngine;

namespace Pirates.UI.Mediators
{
    public interface IInfoUpgradeView
    {
        InfoUpgradeTopContainerView TopContainerView { get; }
        InfoUpgradeConditionalContainerView ConditionalContainerView { get; }
        InfoUpgradeParametersContainerView ParametersContainerView { get; }
        InfoUpgradeChangeTypeContainerView ChangeTypeContainerView { get; }
        GameObject MovinNewUserContainer { get; }
        Text MovinNewUserText { get; }
    }
}
