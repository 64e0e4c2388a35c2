/*
 * Wraps one event task's data together with its localized name for a list row.
 */
using Core;
using Pirates.Managers;
using UnityEngine;

namespace Pirates.UI.Models
{
    public sealed class TaskInfoEventItemModel : Observable
    {
        public readonly TaskInfoEventItemData Info;
        
        public TaskInfoEventItemModel(TaskInfoEventItemData info)
        {
            Info = info;
        }
        
        public string Name { get; internal set; }
    }
}
