/*
 * A blank table cell used as the separator row in the clan members list; it only exposes its
 * component, transform and game object through ITableViewCell.
 */
using Core;
using Tacticsoft;
using UnityEngine;

namespace Pirates.UI.Views
{
    public sealed class PointsClanEmptyMemberItemView : BehaviourComponent, ITableViewCell
    {
        T ITableViewCell.GetComponent<T>()
        {
            return base.GetComponent<T>();
        }

        Transform ITableViewCell.transform { get { return transform; } }

        GameObject ITableViewCell.gameObject { get { return gameObject; } }
    }
}
