/*
 * Renders one task line of an event info: the task name and the Value from its source data,
 * formatted by TextsUtilites.GetNumberText.
 */
namespace Pirates.UI.Views {
    using Core;
    using Models;
    using UnityEngine;
    using UnityEngine.UI;
    using Utilities;

    public sealed class TaskInfoEventItemView : BehaviourWithModel<TaskInfoEventItemModel> {
        [SerializeField]
        private Text _txtName;
        
        [SerializeField]
        private Text _txtValue;
        
        protected override void OnModelChanged(TaskInfoEventItemModel model) {
            _txtName.text = model.Name;
            _txtValue.text = global::Utilities.TextsUtilites.GetNumberText(model.Info.Value);
        }
    }
}
