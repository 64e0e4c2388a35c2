/*
 * Profile tab of the account window showing player, town, hero and clan summaries. SetData copies
 * a ProfileAccountDataModel into the avatar views and text fields and shows either the clan or the
 * no-clan object group. Each button is forwarded through an event backed by its own OneListener.
 * Buttons are connected to their listeners on enable and disconnected on disable, while
 * subscribers stay on the listeners across enable cycles.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using System;
using Pirates.UI.Models;
using UnityEngine.UI;
using Pirates.UI.Windows;

namespace Pirates.UI.Views
{
	public sealed class ProfileAccountTabView : AccountTabView
	{
		/// <summary>
		/// Filled as "&lt;current&gt;/&lt;max&gt;", with each number first passed through
		/// GetNumberText.
		/// </summary>
		private const string kProgressFormat = "{0}/{1}";

		[SerializeField]
		private AvatarNameView _playerAvatarName;
		[SerializeField]
		private Text _txtPower;
		[SerializeField]
		private Text _txtTotalTimeInGame;
		[SerializeField]
		private Button _btnChangeName;
		[SerializeField]
		private Button _btnChangeAvatar;

		[SerializeField]
		private AvatarNameView _townAvatarName;
		[SerializeField]
		private Text _txtTownLevel;
		[SerializeField]
		private Text _txtTownCoordinates;
		[SerializeField]
		private Button _btnChangeTownName;
		[SerializeField]
		private Button _btnChangeTownAvatar;
		[SerializeField]
		private Button _btnGotoCoordinates;

		[SerializeField]
		private AvatarNameView _heroAvatarName;
		[SerializeField]
		private Text _txtHeroLevel;
		[SerializeField]
		private Text _txtHeroExp;
		[SerializeField]
		private Button _btnHeroInfo;

		/// <summary>
		/// SetData always sets these two groups to opposite states.
		/// </summary>
		[SerializeField]
		private GameObject[] _goNoClan;
		[SerializeField]
		private GameObject[] _goHasClan;
		[SerializeField]
		private ButtonLabel _btnClanInfo;
		[SerializeField]
		private GerbView _gerbClan;
		[SerializeField]
		private Text _txtClanName;
		[SerializeField]
		private Text _txtClanPlayers;
		[SerializeField]
		private Text _clanPower;


		/// <summary>
		/// Backs ChangeNameEvent; OnEnable connects _btnChangeName to it.
		/// </summary>
		private readonly OneListener _changeNameEventListener = new OneListener();
		public event Action ChangeNameEvent
		{
			add { _changeNameEventListener.Add(value); }
			remove { _changeNameEventListener.Remove(value); }
		}

		private readonly OneListener _changeAvatarEventListener = new OneListener();
		public event Action ChangeAvatarEvent
		{
			add { _changeAvatarEventListener.Add(value); }
			remove { _changeAvatarEventListener.Remove(value); }
		}

		private readonly OneListener _changeTownNameEventListener = new OneListener();
		public event Action ChangeTownNameEvent
		{
			add { _changeTownNameEventListener.Add(value); }
			remove { _changeTownNameEventListener.Remove(value); }
		}

		private readonly OneListener _changeTownAvatarEventListener = new OneListener();
		public event Action ChangeTownAvatarEvent
		{
			add { _changeTownAvatarEventListener.Add(value); }
			remove { _changeTownAvatarEventListener.Remove(value); }
		}

		private readonly OneListener _heroInfoEventListener = new OneListener();
		public event Action HeroInfoEvent
		{
			add { _heroInfoEventListener.Add(value); }
			remove { _heroInfoEventListener.Remove(value); }
		}

		private readonly OneListener _clanInfoEventListener = new OneListener();
		public event Action ClanInfoEvent
		{
			add { _clanInfoEventListener.Add(value); }
			remove { _clanInfoEventListener.Remove(value); }
		}

		private readonly OneListener _gotoCoordinatesEventListener = new OneListener();
		public event Action GotoCoordinatesEvent
		{
			add { _gotoCoordinatesEventListener.Add(value); }
			remove { _gotoCoordinatesEventListener.Remove(value); }
		}

		/// <summary>
		/// Each button is connected to its listener here, and OnDisable disconnects the same pairs,
		/// so a new button must be added in both places.
		/// </summary>
		protected override void OnEnable()
		{
			this.AddClickListener(_btnChangeAvatar, _changeAvatarEventListener);
			this.AddClickListener(_btnChangeName, _changeNameEventListener);

			this.AddClickListener(_btnChangeTownAvatar, _changeTownAvatarEventListener);
			this.AddClickListener(_btnChangeTownName, _changeTownNameEventListener);
			this.AddClickListener(_btnGotoCoordinates, _gotoCoordinatesEventListener);
			
			// _btnClanInfo is a ButtonLabel, so it uses its own AddClickListener instead of the
			// this.AddClickListener helper.
			_btnClanInfo.AddClickListener(_clanInfoEventListener);
			this.AddClickListener(_btnHeroInfo, _heroInfoEventListener);
		}

		protected override void OnDisable()
		{
			this.RemoveClickListener(_btnChangeAvatar, _changeAvatarEventListener);
			this.RemoveClickListener(_btnChangeName, _changeNameEventListener);

			this.RemoveClickListener(_btnChangeTownAvatar, _changeTownAvatarEventListener);
			this.RemoveClickListener(_btnChangeTownName, _changeTownNameEventListener);
			this.RemoveClickListener(_btnGotoCoordinates, _gotoCoordinatesEventListener);

			_btnClanInfo.RemoveClickListener(_clanInfoEventListener);
			this.RemoveClickListener(_btnHeroInfo, _heroInfoEventListener);
		}

		/// <summary>
		/// Player, Town, Hero and Clan are read directly and must not be null.
		/// </summary>
		public void SetData(ProfileAccountDataModel profileAccountDataModel)
		{
			_playerAvatarName.Model = profileAccountDataModel.Player.AvatarModel;
			_txtPower.text = profileAccountDataModel.Player.Power.ToString();
			_txtTotalTimeInGame.text = profileAccountDataModel.Player.TotalTimeInGame;

			_townAvatarName.Model = profileAccountDataModel.Town.AvatarModel;
			_txtTownLevel.text = profileAccountDataModel.Town.Level.ToString();
			_txtTownCoordinates.text = profileAccountDataModel.Town.Coordinates;

			_heroAvatarName.Model = profileAccountDataModel.Hero.AvatarModel;
			_txtHeroLevel.text = profileAccountDataModel.Hero.Level.ToString();
			var expInfo = profileAccountDataModel.Hero.Experience;
			long value = expInfo.CurrentPoint;
			long total = expInfo.MaxLevelPoint;
			// E.g. current and max points go through GetNumberText separately before being joined
			// by the format.
			_txtHeroExp.text = string.Format(kProgressFormat, global::Utilities.TextsUtilites.GetNumberText(value), global::Utilities.TextsUtilites.GetNumberText(total));

			bool hasClan = profileAccountDataModel.Clan.HasClan;
			foreach (var noClanObj in _goNoClan)
			{
				noClanObj.SetActive(!hasClan);
			}
			foreach (var hasClanObj in _goHasClan)
			{
				hasClanObj.SetActive(hasClan);
			}

			// The button text is set in both states; the clan details below are written only when
			// there is a clan, so they keep earlier values while hidden.
			_btnClanInfo.text = profileAccountDataModel.Clan.ClanButtonName;
			if (hasClan)
			{
				_gerbClan.SetContent(profileAccountDataModel.Clan.Gerb);
				_txtClanName.text = profileAccountDataModel.Clan.Name;
				_txtClanPlayers.text = profileAccountDataModel.Clan.Players;
				_clanPower.text = profileAccountDataModel.Clan.Power.ToString();
			}
		}
	}
}
