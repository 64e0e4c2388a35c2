/*
 * Shows one rune cell in the selection list: SetData fills the title, count, icon and background,
 * and a button click reports the stored entity through OnClick. The button listener is added on
 * enable and removed on disable, so clicks register only while the cell is active.
 */
using System;
using Pirates.UI.Entity;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace Pirates.UI.Views
{
    public class SelectRuneWindowRuneView : MonoBehaviour
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _count;
        [SerializeField]
        private ImageOverride _image;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Button _button;

        private SelectRuneWindowEntity _data;
        private readonly OneListener<SelectRuneWindowEntity> _onClick = new OneListener<SelectRuneWindowEntity>();        
        public event Action<SelectRuneWindowEntity> OnClick
        {
            add { _onClick.Add(value); }
            remove { _onClick.Remove(value); }
        }

        protected void OnEnable()
        {
            if(_button != null)
            {
                _button.onClick.AddListener(OnClickHandler);
            }
        }

        protected void OnDisable()
        {
            if(_button != null)
            {
                _button.onClick.RemoveListener(OnClickHandler);
            }
        }

        public void SetData(SelectRuneWindowEntity data)
        {
            _data = data;
            _title.text = data.Title;
            _count.text = $"х{data.Count}";
            _image.SetSprite(data.IconSprite);
            _background.SetSprite(data.BackgroundSprite);
        }

        private void OnClickHandler()
        {
            // Passes the entity SetData last stored, which is null if SetData has not run.
            _onClick.Invoke(_data);
        }
    }
}
