/*
 * Shows one reward row by copying the entity's title into the text and its icon into the image;
 * RewardBaseParamsWindowView clones it once per buff or good.
 */
using Common.Data;

using MVC;

using Pirates.Managers;
using Pirates.Records;
using Pirates.Types;
using Pirates.UI.Entity;
using Pirates.UI.Mediators;

using Records;

using UnityEngine;
using UnityEngine.UI;

using Utilities;

namespace Pirates.UI.Views
{
    public class ServerRewardWindowParamsView : MonoBehaviour
    {
        [SerializeField] private Text _text;
        [SerializeField] private ImageOverride _icon;

        public void SetData(ServerRewardWindowParamsItemEntity data)
        {
            _text.text = data.title;
            _icon.SetSprite(data.icon);
        }
    }
}
