/*
 * Shows a two-tab window that switches between a treat view and a resurrection view. Initialize
 * must be called to hook the tab buttons; each click goes through SelectTab. SelectTab flips the
 * group switchers and icon shaders, then raises that tab's event to its single listener container.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Pirates.UI;
using Pirates.UI.WindowsData;
using System;

namespace Pirates.UI.Views
{
	public class TreatResurrectionWindowView : BaseWindowView
	{
		/// <summary>
		/// Subscriptions go straight into the _onTreatClick container, which SelectTab invokes.
		/// </summary>
		public event Action TREAT_CLICK
		{
			add
			{
				_onTreatClick.Add(value);
			}
			
			remove
			{
				_onTreatClick.Remove(value);
			}
		}
		
		public event Action RESURRECTION_CLICK
		{
			add
			{
				_onResurrectionClick.Add(value);
			}
			
			remove
			{
				_onResurrectionClick.Remove(value);
			}
		}
		
		[SerializeField]
		private TreatWindowView _treatView;
	
		[SerializeField]
		private ResurrectWindowView _resurrectionView;
	
		[SerializeField]
		public Button _treatButton;
		[SerializeField]
		public Button _resurrectionButton;
	
		[SerializeField]
		public Text _treatButtonText;
		[SerializeField]
		public Text _resurrectionButtonText;
		
		/// <summary>
		/// Readonly, so the event accessors and SelectTab always work on the same listener
		/// container for the object's lifetime.
		/// </summary>
		private readonly OneListener _onTreatClick = new OneListener();
		private readonly OneListener _onResurrectionClick = new OneListener();
		
		[SerializeField]
		private GroupSwitcher _treatGroupSwitcher;
	
		[SerializeField]
		private GroupSwitcher _resurrectionGroupSwitcher;
	
		[SerializeField]
		private ShaderSwitcher _treatIconShaderSwitcher;
	
		[SerializeField]
		private ShaderSwitcher _resurrectIconShaderSwitcher;
		
		public TreatWindowView TreatView
		{
			get {
				return _treatView;
			}
		}
	
		public ResurrectWindowView ResurrectionView
		{
			get {
				return _resurrectionView;
			}
		}
	
		public void Initialize()
		{
			_treatButton.onClick.AddListener (OnTreatButtonClick);
			_resurrectionButton.onClick.AddListener (OnResurrectionButtonClick);
		}
	
		private void OnTreatButtonClick()
		{
			SelectTab(TreatResurrestionTab.TREAT);
		}
	
		private void OnResurrectionButtonClick()
		{
			SelectTab(TreatResurrestionTab.RESURRECTION);
		}
	
		/// <summary>
		/// Also raises the tab event when called directly, not only from a click; values other than
		/// the two tabs change nothing.
		/// </summary>
		public void SelectTab(TreatResurrestionTab tab)
		{
			switch (tab)
			{
			case TreatResurrestionTab.TREAT:
				_treatGroupSwitcher.Switch (true);
				_resurrectionGroupSwitcher.Switch (false);
			
				// The selected tab's icon gets Switch(false) and the other tab's icon gets
				// Switch(true).
				_treatIconShaderSwitcher.Switch (false);
				_resurrectIconShaderSwitcher.Switch (true);
			
				_onTreatClick.Invoke ();
				break;
			case TreatResurrestionTab.RESURRECTION:
				_treatGroupSwitcher.Switch (false);
				_resurrectionGroupSwitcher.Switch (true);
			
				_treatIconShaderSwitcher.Switch (true);
				_resurrectIconShaderSwitcher.Switch (false);
			
				_onResurrectionClick.Invoke ();
				break;
			default:
				break;
			}
		}
	
		public void SetTreatTabText(string text)
		{
			_treatButtonText.text = text;
		}
	
		public void SetResurrectionTabText(string text)
		{
			_resurrectionButtonText.text = text;
		}
	
	}
}
