/*
 * View for the clan help window. Two toggles select the players tab or the player's own tab, and a
 * toggle switching on raises PLAYER or MY through a OneListener. It exposes both tab views for the
 * mediator to wrap and sets the tab labels.
 */
using System.Collections.Generic;
using UnityEngine;
using Pirates.UI.Views;
using UnityEngine.UI;
using Pirates.UI.Windows.Elements;
using System;
/* Generated code */

namespace Pirates.UI.Windows
{
	public class ClanHelpWindowView : BaseWindowView
	{
		[SerializeField]
		private Toggle _playerToggle;
		[SerializeField]
		private Toggle _myToggle;
		[SerializeField]
		private HelpPlayerTabView _playerTabView;
		[SerializeField]
		private HelpMyTabView _myTabView;

		[SerializeField]
		private Text _playerText;
		[SerializeField]
		private Text _myText;

		private OneListener _playerListener = new OneListener();
		private OneListener _myListener = new OneListener();

		public event Action PLAYER
		{
			add {
				_playerListener.Add(value);
			}
			remove {
				_playerListener.Remove(value);
			}
		}

		public event Action MY
		{
			add {
				_myListener.Add(value);
			}
			remove {
				_myListener.Remove(value);
			}
		}

		public HelpPlayerTabView PlayerTabView
		{
			get {
				return _playerTabView;
			}
		}

		public HelpMyTabView MyTabView
		{
			get {
				return _myTabView;
			}
		}

		private void Awake()
		{
			if (_playerToggle) {
				_playerToggle.onValueChanged.AddListener(PlayerHandler);
			}
			if (_myToggle) {
				_myToggle.onValueChanged.AddListener(MyHandler);
			}

		}

		public void SetContent(string playerTab, string myTab)
		{
			if (_playerText) {
				_playerText.text = playerTab;
			}

			if (_myText) {
				_myText.text = myTab;
			}
		}

		/// <summary>
		/// Does nothing unless both toggles are assigned. Every value other than Players selects
		/// the my tab.
		/// </summary>
		public void SetTab(ClanHelpTabId tab)
		{
			if (_playerToggle == null || _myToggle == null) {
				return;
			}
			switch (tab) {
			case ClanHelpTabId.Players:
				// A toggle that is already on raises no onValueChanged when set to true again, so
				// the listener is invoked directly. Otherwise, switching the toggle on raises the
				// event through PlayerHandler.
				if (_playerToggle.isOn) {
					_playerListener.Invoke();
				} else {
					_playerToggle.isOn = true;
				}
				break;
			default:
				// Same reasoning as the players case, applied to the my toggle.
				if (_myToggle.isOn) {
					_myListener.Invoke();
				} else {
					_myToggle.isOn = true;
				}
				break;
			}
		}

		private void MyHandler(bool value)
		{
			if (value) {
				_myListener.Invoke();
			}
		}

		private void PlayerHandler(bool value)
		{
			if (value) {
				_playerListener.Invoke();
			}
		}
	}
}
