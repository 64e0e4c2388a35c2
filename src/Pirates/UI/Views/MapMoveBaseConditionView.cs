/*
 * Unity view shared by the base-move and base-transfer windows. It has a subtitle, Move and Cancel
 * buttons, and four condition slots, each with a button, a text and a check toggle. Mediators
 * write each slot's condition state, text and type. Clicking a slot's button raises CONDITION with
 * the type stored in that slot, and Move and Cancel raise MOVE and CANCEL. Button click hookups
 * are attached in OnEnable and detached in OnDisable, and the event subscribers are cleared in
 * OnDestroy.
 */
using System;
using Map;
using UnityEngine;
using UnityEngine.UI;

namespace Pirates.UI.Views
{
	public class MapMoveBaseConditionView : LocalizedWindowView
	{
		[Header("SUBTITLE"), SerializeField, Space]
		private Text _subTitle;

		[Space, Header("BUTTONS"), SerializeField]
		private ButtonLabel _moveButton;
		[SerializeField]
		private ShaderSwitcher _moveButtonShaderSwitcher;

		[SerializeField]
		private ButtonLabel _cancelButton;

		[Header("CONDITION - 1"), Space, SerializeField]
		private ButtonLabel _conditionButton1;
		[SerializeField]
		private Text _conditionText1;
		[SerializeField]
		private SpriteToggle _condition1;
		/// <summary>
		/// OnCondition1 reports this value, so it has to be set along with the slot's text and
		/// state.
		/// </summary>
		public MapMoveConditionType ConditionType1;

		[SerializeField, Space, Header("CONDITION - 2")]
		private ButtonLabel _conditionButton2;
		[SerializeField]
		private Text _conditionText2;
		[SerializeField]
		private SpriteToggle _condition2;
		public MapMoveConditionType ConditionType2;

		[Header("CONDITION - 3"), Space, SerializeField]
		private ButtonLabel _conditionButton3;
		[SerializeField]
		private Text _conditionText3;
		[SerializeField]
		private SpriteToggle _condition3;
		public MapMoveConditionType ConditionType3;

		[Header("CONDITION - 4"), SerializeField, Space]
		private ButtonLabel _conditionButton4;
		[SerializeField]
		private Text _conditionText4;
		[SerializeField]
		private SpriteToggle _condition4;
		public MapMoveConditionType ConditionType4;

		/// <summary>
		/// These hold the subscribers of the three events below; the buttons reach them through the
		/// click hookups added in OnEnable.
		/// </summary>
		private readonly OneListener<MapMoveConditionType> _conditionListener = new OneListener<MapMoveConditionType>();
		private readonly OneListener _moveListener = new OneListener();
		private readonly OneListener _cancelListener = new OneListener();

		public event Action<MapMoveConditionType> CONDITION
		{
			add { _conditionListener.Add(value); }
			remove { _conditionListener.Remove(value); }
		}

		public event Action MOVE
		{
			add { _moveListener.Add(value); }
			remove { _moveListener.Remove(value); }
		}

		public event Action CANCEL
		{
			add { _cancelListener.Add(value); }
			remove { _cancelListener.Remove(value); }
		}

		public string SubTitle
		{
			set { _subTitle.text = value; }
			get { return _subTitle.text; }
		}

		public string MoveButton
		{
			get { return _moveButton.text; }
			set { _moveButton.text = value; }
		}

		/// <summary>
		/// Only sets the shader switcher's IsEnable and does not touch the move click hookup.
		/// Mediators re-check their conditions when MOVE fires.
		/// </summary>
		public bool MoveButtonAvailable
		{
			get { return _moveButtonShaderSwitcher.IsEnable; }
			set { _moveButtonShaderSwitcher.IsEnable = value; }
		}

		public string CancelButton
		{
			get { return _cancelButton.text; }
			set
			{
				_cancelButton.text = value;
				// Hides the button's parent object whenever the label is null or empty; the
				// transfer window passes string.Empty to remove Cancel this way.
				_cancelButton.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(value));
			}
		}

		public bool Condition1
		{
			get { return _condition1.toggled; }
			// A met condition checks the toggle and hides the slot's button, while an unmet one
			// shows the button, which raises CONDITION when clicked. Condition2 to Condition4
			// follow the same rule.
			set
			{
				_condition1.toggled = value;
				_conditionButton1.gameObject.SetActive(!value);
			}
		}

		public bool Condition2
		{
			get { return _condition2.toggled; }
			set
			{
				_condition2.toggled = value;
				_conditionButton2.gameObject.SetActive(!value);
			}
		}

		public bool Condition3
		{
			get { return _condition3.toggled; }
			set
			{
				_condition3.toggled = value;
				_conditionButton3.gameObject.SetActive(!value);
			}
		}

		public bool Condition4
		{
			get { return _condition4.toggled; }
			set
			{
				_condition4.toggled = value;
				_conditionButton4.gameObject.SetActive(!value);
			}
		}

		public string ConditionText1
		{
			get { return _conditionText1.text; }
			set { _conditionText1.text = value; }
		}

		public string ConditionText2
		{
			get { return _conditionText2.text; }
			set { _conditionText2.text = value; }
		}

		public string ConditionText3
		{
			get { return _conditionText3.text; }
			set { _conditionText3.text = value; }
		}

		public string ConditionText4
		{
			get { return _conditionText4.text; }
			set { _conditionText4.text = value; }
		}

		public string ConditionButton1
		{
			get { return _conditionButton1.text; }
			set { _conditionButton1.text = value; }
		}

		public string ConditionButton2
		{
			get { return _conditionButton2.text; }
			set { _conditionButton2.text = value; }
		}

		public string ConditionButton3
		{
			get { return _conditionButton3.text; }
			set { _conditionButton3.text = value; }
		}

		public string ConditionButton4
		{
			get { return _conditionButton4.text; }
			set { _conditionButton4.text = value; }
		}

		/// <summary>
		/// Write-only; set after the Condition setters to override the button visibility they
		/// chose.
		/// </summary>
		public bool ConditionButton1Enabled
		{
			set { _conditionButton1.gameObject.SetActive(value); }
		}

		public bool ConditionButton2Enabled
		{
			set { _conditionButton2.gameObject.SetActive(value); }
		}

		public bool ConditionButton3Enabled
		{
			set { _conditionButton3.gameObject.SetActive(value); }
		}

		public bool ConditionButton4Enabled
		{
			set { _conditionButton4.gameObject.SetActive(value); }
		}

		/// <summary>
		/// Shows or hides the toggle's grandparent object, which covers more than the toggle
		/// itself.
		/// </summary>
		public bool Condition1Enabled
		{
			set { _condition1.transform.parent.parent.gameObject.SetActive(value); }
		}

		public bool Condition2Enabled
		{
			set { _condition2.transform.parent.parent.gameObject.SetActive(value); }
		}

		public bool Condition3Enabled
		{
			set { _condition3.transform.parent.parent.gameObject.SetActive(value); }
		}

		public bool Condition4Enabled
		{
			set { _condition4.transform.parent.parent.gameObject.SetActive(value); }
		}

		protected override void OnEnable()
		{
			// Hookups are added before base.OnEnable and removed before base.OnDisable, and each
			// Add here is matched below by a Remove with the same target.
			UIUtils.AddClickListener(_moveButton, _moveListener);
			UIUtils.AddClickListener(_cancelButton, _cancelListener);
			UIUtils.AddClickListener(_conditionButton1, OnCondition1);
			UIUtils.AddClickListener(_conditionButton2, OnCondition2);
			UIUtils.AddClickListener(_conditionButton3, OnCondition3);
			UIUtils.AddClickListener(_conditionButton4, OnCondition4);
			base.OnEnable();
		}

		protected override void OnDisable()
		{
			UIUtils.RemoveClickListener(_moveButton, _moveListener);
			UIUtils.RemoveClickListener(_cancelButton, _cancelListener);
			UIUtils.RemoveClickListener(_conditionButton1, OnCondition1);
			UIUtils.RemoveClickListener(_conditionButton2, OnCondition2);
			UIUtils.RemoveClickListener(_conditionButton3, OnCondition3);
			UIUtils.RemoveClickListener(_conditionButton4, OnCondition4);
			base.OnDisable();
		}

		protected override void OnDestroy()
		{
			// Clears every subscriber of the three events, including any a mediator still has
			// attached.
			_moveListener.RemoveAll();
			_cancelListener.RemoveAll();
			_conditionListener.RemoveAll();
			base.OnDestroy();
		}

		/// <summary>
		/// Each handler raises CONDITION with its slot's stored type, so one slot can mean
		/// different conditions in different windows: slot 1 is NoGarrison for the move window and
		/// NoClan for the transfer window.
		/// </summary>
		private void OnCondition1()
		{
			_conditionListener.Invoke(ConditionType1);
		}

		private void OnCondition2()
		{
			_conditionListener.Invoke(ConditionType2);
		}

		private void OnCondition3()
		{
			_conditionListener.Invoke(ConditionType3);
		}

		private void OnCondition4()
		{
			_conditionListener.Invoke(ConditionType4);
		}
	}
}
