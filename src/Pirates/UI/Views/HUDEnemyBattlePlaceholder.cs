/*
 * Displays one deployable item: its icon plus either a count or, for heroes, an hp bar. Click
 * handlers collect in a OneListener that is attached to the button only while the component is
 * enabled. The handlers are cleared on disable and on every SetContent, so subscribers must re-add
 * them after refilling. Count is a saved amount that the mediator reads as its default and that
 * SetContent resets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class HUDEnemyBattlePlaceholder : MonoBehaviour
	{
		#region Inspector

		[SerializeField] private Text _total;
		[SerializeField] private ImageOverride _icon;
		[SerializeField] private Slider _heroHp;
		[SerializeField] private Text _heroHpValue;
		[SerializeField] private GameObject _heroContainer;
		[SerializeField] private Button _button;
		[SerializeField] private GroupSwitcher _switcher;
		[SerializeField] private ShaderSwitcher _shaderSwitcher;

		#endregion
		
		#region Variable
		
		private bool _selected;
		
		#endregion

		#region Constructors
		
		private readonly OneListener _clickListener = new OneListener();
		public event System.Action CLICK
		{
			add
			{
				_clickListener.Add(value);
			}
			remove
			{
				_clickListener.Remove(value);
			}
		}

		#endregion
		
		/// <summary>
		/// Saved amount for this item. Null means none is saved, so the mediator falls back to its
		/// own default.
		/// </summary>
		public int? Count;

		public ImageOverride ImageIcon
		{
			get { return _icon; }
		}

		public string Total
		{
			get { return _total.text; }
			set { _total.text = value; }
		}
		
		public float HeroHpPercent
		{
			get { return _heroHp.value; }
			// Zero or below hides the percent text and turns the shader switcher off. A value of
			// 0.456 shows "45%".
			set
			{
				_heroHp.value = value;
				if (value <= 0)
					_heroHpValue.text = string.Empty;
				else
					_heroHpValue.text = Mathf.FloorToInt(value*100) + "%";
				_shaderSwitcher.IsEnable = value > 0;
			}
		}

		public bool IsHero
		{
			get { return _heroContainer.activeSelf; }
			set
			{
				_heroContainer.SetActive(value);
				// Heroes show the hp container instead of the total text.
				_total.gameObject.SetActive(!value);
			}
		}

		public AsyncSprite Icon
		{
			get { return AsyncImageUtils.GetSprite(_icon); }
			set { AsyncImageUtils.SetSprite(_icon, value); }
		}
		
		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
				_switcher.Switch(value);
			}
		}
		
		public void SetContent(HUDEnemyBattlePlaceholderEntity entity)
		{
			// Drops old click handlers so a reused placeholder does not keep firing for its
			// previous item.
			_clickListener.RemoveAll();
			IsHero = entity.IsHero;
			Total = entity.Total;
			Icon = entity.Icon;
			Selected = false;
			Count = null;
			if (entity.IsHero)
			{
				// The hp fraction is set only for heroes, because non-heroes receive Hp and
				// TotalHp of 0.
				HeroHpPercent = (float)entity.Hp/entity.TotalHp;
			}
		}

		private void OnEnable()
		{
			UIUtils.AddClickListener(_button, _clickListener);
		}

		private void OnDisable()
		{
			UIUtils.RemoveClickListener(_button, _clickListener);
			_clickListener.RemoveAll();
		}
	}
}
