/*
 * One cell of the component inventory grid. It shows an icon, count, name, level background and
 * glow color, and stores the item's id, level, type and data. OnItemClick raises OnItemClik with
 * the cell itself, and Dispose drops every subscriber.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pirates.UI.Entity;
using Pirates.UI.Components;

namespace Pirates.UI.Views
{
    public class InventoryOfComponentItemView: MonoBehaviour, IDisposable
    {
        [SerializeField] private ImageOverride _icon;
        [SerializeField] private Text          _count;
        [SerializeField] private Text          _name;
        [SerializeField] private Image         _background;
        [SerializeField] private Image[]       _glows;

        public int Id { get; set; }
        public int Level { get; set; }
        public int Type { get; set; }
        public InventoryOfComponentsItemData Data { get; set; }

        /// <summary>
        /// Write-only. It is skipped when no background image is assigned, since Unity objects
        /// evaluate to false when missing.
        /// </summary>
        public AsyncSprite Background
        {
            set
            {
                if (_background)
                {
                    AsyncImageUtils.SetSprite(_background, value);
                }
            }
        }
        
        /// <summary>
        /// Write-only. An empty or null array does nothing, and null entries are skipped, so the
        /// other glows still get the color.
        /// </summary>
        public Color GlowsColor{
            set
            {
                if(_glows == null || _glows.Length == 0) return;
                
                foreach (var glow in _glows)
                {
                    if(glow == null) continue;
                    glow.color = value;
                }
            }
        }

        /// <summary>
        /// Write-only and without a null check, unlike Background, so _icon must be assigned.
        /// </summary>
        public AsyncSprite Image
        {
            set
            {
                AsyncImageUtils.SetSprite(_icon, value);
            }
        }

        /// <summary>
        /// Reads and writes the label text directly, so the count is shown as already formatted
        /// text.
        /// </summary>
        public string Count {
            get { return _count.text; }
            set { _count.text = value; }
        }
        
        public string Name {
            get { return _name.text; }
            set { _name.text = value; }
        }

        private readonly OneListener<InventoryOfComponentItemView> _onItemClik = new OneListener<InventoryOfComponentItemView>();

        public event Action<InventoryOfComponentItemView> OnItemClik {
            add { _onItemClik.Add(value); }
            remove { _onItemClik.Remove(value); }
        }
        
        /// <summary>
        /// Passes the cell itself, so subscribers can read its Id, Level, Type or Data.
        /// </summary>
        public void OnItemClick()
        {
            _onItemClik.Invoke(this);
        }

        /// <summary>
        /// Removes every subscriber, so later clicks notify no one.
        /// </summary>
        public void Dispose()
        {
            _onItemClik.RemoveAll();
        }
    }
}
