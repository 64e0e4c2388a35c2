/*
 * Shows one row of a clan help list: a name, a description, a progress bar and value/max text.
 * SetContent also keeps the row's user id, help id and maximum. Pressing the action button raises
 * ACTION with the stored user and help ids. Count updates the progress later without a new entity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
/* Generated code */

namespace Pirates.UI.Windows.Elements
{
	public class ClanHelpPlaceholder : MonoBehaviour
	{
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _descriptionText;
		[SerializeField]
		private Slider _progressBar;
		[SerializeField]
		private Text _valueText;
		[SerializeField]
		private Text _actionText;
		[SerializeField]
		private Button _actionButton;

		private int _userId;
		private long _helpId;
		private int _maxValue;
		private OneListener<int, long> _actionListener = new OneListener<int, long>();

		public event Action<int, long> ACTION
		{
			add {
				_actionListener.Add(value);
			}
			remove {
				_actionListener.Remove(value);
			}
		}

		public long HelpId
		{
			get {
				return _helpId;
			}
		}


		public int UserId
		{
			get {
				return _userId;
			}
		}

		private void Awake()
		{
			if (_actionButton) {
				_actionButton.onClick.AddListener(ActionHandler);
			}
		}

		public void SetContent(ClanHelpPlaceholderEntity entity)
		{
			_userId = entity.UserId;
			_helpId = entity.HelpId;
			_maxValue = entity.MaxValue;

			if (_nameText) {
				_nameText.text = entity.Name;
			}

			if (_descriptionText) {
				_descriptionText.text = entity.Description;
			}

			if (_progressBar) {
				_progressBar.maxValue = entity.MaxValue;
				_progressBar.value = entity.Value;
			}

			if (_valueText) {
				_valueText.text = entity.Value + "/" + entity.MaxValue;
			}

			if (_actionText) {
				_actionText.text = entity.ActionName;
			}
		}

		/// <summary>
		/// Reuses the maximum stored by SetContent for the text and leaves the slider's maxValue
		/// unchanged. Before SetContent the stored maximum is 0. For example, after SetContent with
		/// Value 2 and MaxValue 5 the text reads "2/5", and setting Count to 3 makes it "3/5".
		/// </summary>
		public int Count
		{
			set {
				if (_progressBar) {
					_progressBar.value = value;
				}
				if (_valueText) {
					_valueText.text = value + "/" + _maxValue;
				}
			}
		}

		/// <summary>
		/// Sends the ids from the last SetContent, or 0 and 0 if it has not run.
		/// </summary>
		private void ActionHandler()
		{
			_actionListener.Invoke(_userId, _helpId);
		}
	}
}
