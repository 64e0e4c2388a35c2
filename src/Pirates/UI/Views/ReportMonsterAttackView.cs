/*
 * Shows a report of a battle against a monster and relays the player's clicks on it. A caller runs
 * the SetData coroutine with a MonsterAttackEntity, which pushes its fields section by section
 * into serialized UI widgets through null-guarded properties. It also starts child coroutines that
 * reuse or create the trophy and bonus item views. Buttons and the two player panels are wired in
 * OnEnable and unwired in OnDisable, and each click goes through a private listener field to the
 * matching public event. The Preloader property swaps a loading indicator with the main and bottom
 * content, and the info bubble is fetched from a pool on first use.
 */
namespace Pirates.UI.Views
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Common.Data;
	using Entity;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Each public event only hands its handler to a private listener field; the handler runs when
	/// the matching private method in the EVENTS region forwards a widget callback, which needs the
	/// widgets wired by OnEnable.
	/// </summary>
	public class ReportMonsterAttackView : BaseWindowView, System.IDisposable
	{
		/// <summary>
		/// Raised by OnLeftArrowClickHandler when the left arrow button's onClick fires.
		/// </summary>
		public event System.Action OnLeftArrowClick
		{
			add { this._onLeftArrow.Add(value); }
			remove { this._onLeftArrow.Remove(value); }
		}

		public event System.Action OnRightArrowClick
		{
			add { this._onRightArrow.Add(value); }
			remove { this._onRightArrow.Remove(value); }
		}

		public event System.Action OnFullReportClick
		{
			add { this._onFullReportClick.Add(value); }
			remove { this._onFullReportClick.Remove(value); }
		}

		/// <summary>
		/// Both player panels route OnInfoClick to the same OnOnInfoClick, so subscribers get the
		/// panel's int but not which side sent it.
		/// </summary>
		public event System.Action<int> OnPlayerInfoClick
		{
			add { this._playerInfoClick.Add(value); }
			remove { this._playerInfoClick.Remove(value); }
		}

		public event System.Action OnCoordinatesClick
		{
			add { this._onCoordinatesClick.Add(value); }
			remove { this._onCoordinatesClick.Remove(value); }
		}

		/// <summary>
		/// Fed by the OnCoordinatesClick event of both player panels, passing their int through
		/// unchanged.
		/// </summary>
		public event System.Action<int> OnPlayerCoordinatesClick
		{
			add { this._onPlayerCoordinatesClick.Add(value); }
			remove { this._onPlayerCoordinatesClick.Remove(value); }
		}

		public event System.Action OnHeroAvatarClick
		{
			add { this._heroAvatarClick.Add(value); }
			remove { this._heroAvatarClick.Remove(value); }
		}

		/// <summary>
		/// Raised only by the right panel's OnButtonClick; the int that panel supplies is dropped
		/// in OnMonsterInfoClick.
		/// </summary>
		public event System.Action OnMonserInfoClick
		{
			add { this._monsterInfoClick.Add(value); }
			remove { this._monsterInfoClick.Remove(value); }
		}

		/// <summary>
		/// Raised when any trophy view filled by SetTrophy reports an item click; the item and its
		/// RectTransform pass straight through.
		/// </summary>
		public event System.Action<ItemLevelCount, RectTransform> OnItemClick
		{
			add { this._onItemClick.Add(value); }
			remove { this._onItemClick.Remove(value); }
		}

		/// <summary>
		/// Every widget is null-checked, so an unassigned inspector reference is skipped rather
		/// than throwing. The base call runs after the wiring.
		/// </summary>
		protected override void OnEnable()
		{
			if (this._coordinatesButton != null)
			{
				this._coordinatesButton.onClick.AddListener(this.OnCoordinatesClickHandler);
			}

			if (this._leftArrow != null)
			{
				this._leftArrow.onClick.AddListener(this.OnLeftArrowClickHandler);
			}

			if (this._rightArrow != null)
			{
				this._rightArrow.onClick.AddListener(this.OnRightArrowClickHandler);
			}

			if (this._fullReportButton != null)
			{
				this._fullReportButton.onClick.AddListener(this.OnFullReportClickHandler);
			}

			// The left panel gets only info and coordinates handlers; only the right panel's
			// button is mapped to the monster info event.
			if (this._leftAttackDefenceContainer != null)
			{
				this._leftAttackDefenceContainer.OnInfoClick += this.OnOnInfoClick;
				this._leftAttackDefenceContainer.OnCoordinatesClick += this.OnPlayerCoordinatesClickHandler;
			}

			if (this._rightAttackDefenceContainer != null)
			{
				this._rightAttackDefenceContainer.OnInfoClick += this.OnOnInfoClick;
				this._rightAttackDefenceContainer.OnCoordinatesClick += this.OnPlayerCoordinatesClickHandler;
				this._rightAttackDefenceContainer.OnButtonClick += this.OnMonsterInfoClick;
			}

			if (this._heroAvatarButton != null)
			{
				this._heroAvatarButton.onClick.AddListener(this.HeroOnAvatarClick);
			}

			base.OnEnable();
		}

		/// <summary>
		/// Unity buttons are cleared with RemoveAllListeners, which drops every listener on them,
		/// not just the ones OnEnable added, while panel events are removed one by one with -=.
		/// Keep this list in step with OnEnable.
		/// </summary>
		protected override void OnDisable()
		{
			if (this._coordinatesButton != null)
			{
				this._coordinatesButton.onClick.RemoveAllListeners();
			}

			if (this._leftArrow != null)
			{
				this._leftArrow.onClick.RemoveAllListeners();
			}

			if (this._rightArrow != null)
			{
				this._rightArrow.onClick.RemoveAllListeners();
			}

			if (this._fullReportButton != null)
			{
				this._fullReportButton.onClick.RemoveAllListeners();
			}

			if (this._leftAttackDefenceContainer != null)
			{
				this._leftAttackDefenceContainer.OnInfoClick -= this.OnOnInfoClick;
				this._leftAttackDefenceContainer.OnCoordinatesClick -= this.OnPlayerCoordinatesClickHandler;
			}

			if (this._rightAttackDefenceContainer != null)
			{
				this._rightAttackDefenceContainer.OnInfoClick -= this.OnOnInfoClick;
				this._rightAttackDefenceContainer.OnCoordinatesClick -= this.OnPlayerCoordinatesClickHandler;
				this._rightAttackDefenceContainer.OnButtonClick -= this.OnMonsterInfoClick;
			}

			if (this._heroAvatarButton != null)
			{
				this._heroAvatarButton.onClick.RemoveAllListeners();
			}

			base.OnDisable();
		}

		/// <summary>
		/// The getter reads only the preloader's own active flag. Setting true hides the main and
		/// bottom containers and shows the preloader; false does the reverse. Unlike the other
		/// properties there are no null checks, so all three fields must be assigned.
		/// </summary>
		public bool Preloader
		{
			get { return this._preloader.activeSelf; }
			set
			{
				this._mainContainer.SetActive(!value);
				this._bottomContainer.SetActive(!value);
				this._preloader.SetActive(value);
			}
		}

		/// <summary>
		/// Same pattern as the text properties below: the setter does nothing when the label is
		/// unassigned, and the getter then returns an empty string.
		/// </summary>
		public string WinDefeatText
		{
			get { return this._winDefeatLabel != null ? this._winDefeatLabel.text : string.Empty; }
			set
			{
				if (this._winDefeatLabel != null)
				{
					this._winDefeatLabel.text = value;
				}
			}
		}

		/// <summary>
		/// Reads and writes go through AsyncImageUtils on the banner image; with no banner assigned
		/// the getter returns null.
		/// </summary>
		public AsyncSprite Banner
		{
			get { return this._banner != null ? AsyncImageUtils.GetSprite(this._banner) : null; }
			set
			{
				if (this._banner != null)
				{
					AsyncImageUtils.SetSprite(this._banner, value);
				}
			}
		}

		public string LocationTitleText
		{
			get { return this._locationLabel != null ? this._locationLabel.text : string.Empty; }
			set
			{
				if (this._locationLabel != null)
				{
					this._locationLabel.text = value;
				}
			}
		}

		public string LocationValueText
		{
			get { return this._locationValueLabel != null ? this._locationValueLabel.text : string.Empty; }
			set
			{
				if (this._locationValueLabel != null)
				{
					this._locationValueLabel.text = value;
				}
			}
		}

		public string CoordinatesTitleText
		{
			get { return this._coordinatesLabel != null ? this._coordinatesLabel.text : string.Empty; }
			set
			{
				if (this._coordinatesLabel != null)
				{
					this._coordinatesLabel.text = value;
				}
			}
		}

		public string CoordinatesValueLabel
		{
			get { return this._coordinatesValueLabel != null ? this._coordinatesValueLabel.text : string.Empty; }
			set
			{
				if (this._coordinatesValueLabel != null)
				{
					this._coordinatesValueLabel.text = value;
				}
			}
		}

		public string DateText
		{
			get { return this._dateLabel != null ? this._dateLabel.text : string.Empty; }
			set
			{
				if (this._dateLabel != null)
				{
					this._dateLabel.text = value;
				}
			}
		}

		public string TimeText
		{
			get { return this._timeLabel != null ? this._timeLabel.text : string.Empty; }
			set
			{
				if (this._timeLabel != null)
				{
					this._timeLabel.text = value;
				}
			}
		}

		public string RewardsText
		{
			get { return this._trophyLabel != null ? this._trophyLabel.text : string.Empty; }
			set
			{
				if (this._trophyLabel != null)
				{
					this._trophyLabel.text = value;
				}
			}
		}

		/// <summary>
		/// Toggles the _trophyTitle object, not the trophy grid itself; the getter is false when
		/// the field is unassigned.
		/// </summary>
		public bool TrophyContainerEnable
		{
			get { return this._trophyTitle != null && this._trophyTitle.activeSelf; }
			set
			{
				if (this._trophyTitle != null)
				{
					this._trophyTitle.SetActive(value);
				}
			}
		}

		public string BattleResultTitle
		{
			get { return this._battleResultTitle != null ? this._battleResultTitle.text : string.Empty; }
			set
			{
				if (this._battleResultTitle != null)
				{
					this._battleResultTitle.text = value;
				}
			}
		}

		public string HeroName
		{
			get { return this._heroName != null ? this._heroName.text : string.Empty; }
			set
			{
				if (this._heroName != null)
				{
					this._heroName.text = value;
				}
			}
		}

		/// <summary>
		/// Write-only; the sprite is applied through AsyncImageUtils on the avatar image.
		/// </summary>
		public AsyncSprite HeroAvatar
		{
			set
			{
				if (this._heroAvatar != null)
				{
					AsyncImageUtils.SetSprite(this._heroAvatar, value);
				}
			}
		}

		public string HeroLevelTitle
		{
			get { return this._heroLevelTitle != null ? this._heroLevelTitle.text : string.Empty; }
			set
			{
				if (this._heroLevelTitle != null)
				{
					this._heroLevelTitle.text = value;
				}
			}
		}

		public string HeroLevelValue
		{
			get { return this._heroLevelValue != null ? this._heroLevelValue.text : string.Empty; }
			set
			{
				if (this._heroLevelValue != null)
				{
					this._heroLevelValue.text = value;
				}
			}
		}

		public string HeroExperienceTitle
		{
			get { return this._heroExperienceTitle != null ? this._heroExperienceTitle.text : string.Empty; }
			set
			{
				if (this._heroExperienceTitle != null)
				{
					this._heroExperienceTitle.text = value;
				}
			}
		}

		public string HeroEnergyTitle
		{
			get { return this._heroEnergyTitle != null ? this._heroEnergyTitle.text : string.Empty; }
			set
			{
				if (this._heroEnergyTitle != null)
				{
					this._heroEnergyTitle.text = value;
				}
			}
		}

		public string MonsterLiveTitle
		{
			get { return this._monsterLiveTitle != null ? this._monsterLiveTitle.text : string.Empty; }
			set
			{
				if (this._monsterLiveTitle != null)
				{
					this._monsterLiveTitle.text = value;
				}
			}
		}

		/// <summary>
		/// The entity goes to the progress bar view's SetData; these three setters ignore
		/// unassigned bars.
		/// </summary>
		public ProgressBarEntity HeroExperienceProgress
		{
			set
			{
				if (this._heroExperienceProgress != null)
				{
					this._heroExperienceProgress.SetData(value);
				}
			}
		}

		public ProgressBarEntity HeroEnergyProgress
		{
			set
			{
				if (this._heroEnergyProgress != null)
				{
					this._heroEnergyProgress.SetData(value);
				}
			}
		}

		public ProgressBarEntity MonsterProgress
		{
			set
			{
				if (this._monsterLiveProgress != null)
				{
					this._monsterLiveProgress.SetData(value);
				}
			}
		}

		/// <summary>
		/// The two strike values use ReportBonusView, the same view type that fills the bonus list.
		/// </summary>
		public ReportBonusEntity SimpleStrike
		{
			set
			{
				if (this._simpleStrike != null)
				{
					this._simpleStrike.SetData(value);
				}
			}
		}

		public ReportBonusEntity CriticalStrike
		{
			set
			{
				if (this._criticalStrike != null)
				{
					this._criticalStrike.SetData(value);
				}
			}
		}

		/// <summary>
		/// The player panels take their data here, while their click events are wired in OnEnable.
		/// </summary>
		public ReportPlayerEntity LeftAttackDefenceData
		{
			set
			{
				if (this._leftAttackDefenceContainer != null)
				{
					this._leftAttackDefenceContainer.SetData(value);
				}
			}
		}

		public ReportPlayerEntity RightAttackDefenceData
		{
			set
			{
				if (this._rightAttackDefenceContainer != null)
				{
					this._rightAttackDefenceContainer.SetData(value);
				}
			}
		}

		public bool BonusesInfoEnable
		{
			get { return this._bonusesInfoContainer != null && this._bonusesInfoContainer.activeSelf; }
			set
			{
				if (this._bonusesInfoContainer != null)
				{
					this._bonusesInfoContainer.SetActive(value);
				}
			}
		}

		public bool BonusesEnable
		{
			get { return this._bonusesBlock != null && this._bonusesBlock.activeSelf; }
			set
			{
				if (this._bonusesBlock != null)
				{
					this._bonusesBlock.SetActive(value);
				}
			}
		}

		public string BonusesLabel
		{
			get { return this._bonusesLabel != null ? this._bonusesLabel.text : string.Empty; }
			set
			{
				if (this._bonusesLabel != null)
				{
					this._bonusesLabel.text = value;
				}
			}
		}

		public string NoBonusesText
		{
			get { return this._noBonusesLabel != null ? this._noBonusesLabel.text : string.Empty; }
			set
			{
				if (this._noBonusesLabel != null)
				{
					this._noBonusesLabel.text = value;
				}
			}
		}

		public bool NoBonusesContainerEnable
		{
			get { return this._noBonusesContainer != null && this._noBonusesContainer.activeSelf; }
			set
			{
				if (this._noBonusesContainer != null)
				{
					this._noBonusesContainer.SetActive(value);
				}
			}
		}

		public string FullReportButtonText
		{
			get
			{
				return this._fullReportButtonText != null ? this._fullReportButtonText.text : string.Empty;
			}
			set
			{
				if (this._fullReportButtonText != null)
				{
					this._fullReportButtonText.text = value;
				}
			}
		}

		/// <summary>
		/// Shows or hides the whole button GameObject, not just its interactivity.
		/// </summary>
		public bool FullReportButtonEnable
		{
			get { return this._fullReportButton != null && this._fullReportButton.gameObject.activeSelf; }
			set
			{
				if (this._fullReportButton != null)
				{
					this._fullReportButton.gameObject.SetActive(value);
				}
			}
		}

		public bool RightArrowEnable
		{
			get { return this._rightArrow != null && this._rightArrow.gameObject.activeSelf; }
			set
			{
				if (this._rightArrow != null)
				{
					this._rightArrow.gameObject.SetActive(value);
				}
			}
		}

		public bool LeftArrowEnable
		{
			get { return this._leftArrow != null && this._leftArrow.gameObject.activeSelf; }
			set
			{
				if (this._leftArrow != null)
				{
					this._leftArrow.gameObject.SetActive(value);
				}
			}
		}

		/// <summary>
		/// Syncs the trophy grid with data. It reuses child ReportTrophyView components, including
		/// inactive ones because of the true argument, creates prefab copies only when data
		/// outgrows them, and hides leftovers. Example: with 2 existing views and 3 entries, views
		/// 0 and 1 are refilled and a third is created; with 3 views and 1 entry, view 0 is
		/// refilled and views 1 and 2 are hidden. Null data counts as zero entries.
		/// </summary>
		public IEnumerator SetTrophy(List<ReportTrophyEntity> data)
		{
			// The pool is captured before any new instances, so the tail loop below visits only
			// views that already existed.
			ReportTrophyView[] oldPool = this._trophyContainer.GetComponentsInChildren<ReportTrophyView>(true);

			List<ReportTrophyView> children = new List<ReportTrophyView>(oldPool);

			int count = data != null ? data.Count : 0;

			int index = 0;
			while (index < count)
			{
				// index is always below count here, so this reads data[index], which may itself be
				// null.
				ReportTrophyEntity entity = data.ElementAtOrDefault(index);

				if (children.Count <= index)
				{
					GameObject instance = Instantiate(this._trophyPrefab);
					if (instance != null)
					{
						ReportTrophyView view = instance.GetComponent<ReportTrophyView>();
						if (view != null)
						{
							// Passing false keeps the prefab's local layout values so the grid
							// layout can place it.
							view.transform.SetParent(this._trophyContainer.transform, false);
							children.Add(view);
						}
						else
						{
							MVC.Log.Exception(new System.NullReferenceException("[ReportRewardView][SetRewards] Error create prefab"));
						}
					}
				}
				else
				{
					// A reused view gets Dispose before new data, the same call made on views that
					// are hidden below.
					children[index].Dispose();
				}

				// A null entry is logged and skipped; its slot keeps a hidden view, so later
				// entries stay in step with children.
				if (entity == null)
				{
					MVC.Log.Exception(new System.NullReferenceException("entity == null"));
					if (index < children.Count)
						children[index].gameObject.SetActive(false);
					index += 1;
					continue;
				}

				children[index].gameObject.SetActive(true);
				children[index].SetData(entity);
				// Routes this trophy's item clicks to OnItemClickHandler, which raises this view's
				// OnItemClick.
				children[index].OnItemClick += this.OnItemClickHandler;

				index += 1;
			}

			// index resumes at count, so only pool views past the last entry are reset to local
			// origin and deactivated; views created above are not in oldPool.
			while (index < oldPool.Length)
			{
				ReportTrophyView current = oldPool[index];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);

				index += 1;
			}

			// The list is the coroutine's only yielded value; SetData starts it without reading
			// it.
			yield return children;
		}

		private IEnumerator SetBonusesData(List<ReportBonusEntity> data)
		{
			// Same reuse scheme as SetTrophy for the bonus list, without click wiring. data is
			// read directly, so it must not be null.
			ReportBonusView[] oldPool = this._bonusesContainer.GetComponentsInChildren<ReportBonusView>(true);

			List<ReportBonusView> children = new List<ReportBonusView>(oldPool);

			int index = 0;
			for (; index < data.Count; index += 1)
			{
				if (children.Count <= index)
				{
					GameObject instance = Instantiate(this._bonusPrefab);
					if (instance != null)
					{
						ReportBonusView view = instance.GetComponent<ReportBonusView>();

						if (view != null)
						{
							view.transform.SetParent(this._bonusesContainer.transform, false);
							children.Add(view);
						}
						else
						{
							MVC.Log.Exception(new System.NullReferenceException());
							continue;
						}
					}
				}
				else
				{
					// Reused bonus views get Dispose before SetData, as in SetTrophy.
					children[index].Dispose();
				}

				children[index].gameObject.SetActive(true);
				children[index].SetData(data[index]);
			}

			// Pool views past the last bonus entry are disposed, moved to local origin and
			// deactivated.
			while (index < oldPool.Length)
			{
				ReportBonusView current = oldPool[index];
				current.Dispose();
				current.transform.localPosition = Vector3.zero;
				current.gameObject.SetActive(false);

				index += 1;
			}

			yield return children;
		}

		/// <summary>
		/// Yields a label string after each section. Under StartCoroutine each section is applied
		/// on a later frame than the previous one, and the strings carry no other meaning. The
		/// order is top info, trophies, battle result, player panels, bonuses, then the bottom
		/// panel.
		/// </summary>
		public IEnumerator SetData(MonsterAttackEntity data)
		{
			this.WinDefeatText = data.WinDefeatText;
			this.Banner = data.Banner;
			this.LocationTitleText = data.LocationTitleText;
			this.LocationValueText = data.LocationValueText;
			this.CoordinatesTitleText = data.CoordinatesTitleText;
			this.CoordinatesValueLabel = data.CoordinatesValueLabel;
			this.DateText = data.DateText;
			this.TimeText = data.TimeText;

			// Under StartCoroutine, the trophy section starts on the next frame.
			yield return "set top info";

		    this.RewardsText = data.TrophyText;
			this.TrophyContainerEnable = data.TrophyContainerEnable;
			// StartCoroutine runs SetTrophy up to its first yield at once, and all of its work
			// precedes that yield, so the grid is filled during this call.
			StartCoroutine(this.SetTrophy(data.Trophy));

			yield return "set trophy";

		    this.BattleResultTitle = data.BattleResultTitle;
			this.HeroName = data.HeroName;
			this.HeroAvatar = data.HeroAvatar;
			this.HeroLevelTitle = data.HeroLevelTitle;
			this.HeroLevelValue = data.HeroLevelValue;
			this.HeroExperienceTitle = data.HeroExperienceTitle;
			this.HeroEnergyTitle = data.HeroEnergyTitle;
			this.MonsterLiveTitle = data.MonsterLiveTitle;
			this.HeroExperienceProgress = data.HeroExperienceProgress;
			this.HeroEnergyProgress = data.HeroEnergyProgress;
			this.MonsterProgress = data.MonsterProgress;
			this.SimpleStrike = data.SimpleStrike;
			this.CriticalStrike = data.CriticalStrike;

			yield return "set battle result";

			this.LeftAttackDefenceData = data.LeftAttackDefenceData;
			this.RightAttackDefenceData = data.RightAttackDefenceData;

			yield return "set attack / defence";

			// The block and empty-state flags are set before the list is filled.
			this.BonusesEnable = data.BonusesEnable;
			this.BonusesLabel = data.BonusesLabel;
			this.NoBonusesText = data.NoBonusesText;
			this.BonusesInfoEnable = data.BonusesInfoEnable;
			this.NoBonusesContainerEnable = data.BonusesEmptyEnable;

			// As with trophies, SetBonusesData does all its work before its single yield, so the
			// list is filled during this call.
			StartCoroutine(this.SetBonusesData(data.Bonuses));

			yield return "set bonuses";

			// The arrows and full-report button are applied last.
			this.FullReportButtonText = data.FullReportButtonText;
			this.FullReportButtonEnable = data.FullReportButtonEnable;
			this.RightArrowEnable = data.RightArrowEnable;
			this.LeftArrowEnable = data.LeftArrowEnable;

			yield return "all elements is build";
		}

		public void Dispose()
		{

		}

		/// <summary>
		/// Shows a text bubble at the given rect using a pooled BubbleInfoView that is created once
		/// and then reused.
		/// </summary>
		public void ShowInfoBubble(string text, RectTransform rect)
		{
			// Returns silently when no prefab is assigned or the text is null or empty.
			if (!this._bubbleInfoViewPrefab || string.IsNullOrEmpty(text))
			{
				return;
			}

			// Unity's object truth test is false for a destroyed object, so a destroyed cached
			// bubble is fetched from the pool again.
			if (!this._bubbleInfoView)
			{
				this._bubbleInfoView = PoolExtentions.GetInstance<BubbleInfoView>(this._bubbleInfoViewPrefab);
			}

			// The pool may yield nothing; then the call ends without showing a bubble.
			if (!this._bubbleInfoView)
			{
				return;
			}

			// The initializer leaves x at 0, so every call sets the offset to (0, 22.5).
			this._bubbleInfoView.offSet = new Vector2
			{
			    y = 22.5f
			};

			this._bubbleInfoView.SetData(text, rect);
		}


		#region EVENTS

		private void OnItemClickHandler(ItemLevelCount item, RectTransform rect)
		{
			this._onItemClick.Invoke(item, rect);
		}

		/// <summary>
		/// Matches the panel's int signature; the value is not passed on.
		/// </summary>
		private void OnMonsterInfoClick(int value)
		{
			this._monsterInfoClick.Invoke();
		}

		private void OnCoordinatesClickHandler()
		{
			this._onCoordinatesClick.Invoke();
		}

		private void OnPlayerCoordinatesClickHandler(int value)
		{
			this._onPlayerCoordinatesClick.Invoke(value);
		}

		private void OnLeftArrowClickHandler()
		{
			this._onLeftArrow.Invoke();
		}

		private void OnRightArrowClickHandler()
		{
			this._onRightArrow.Invoke();
		}

		private void OnFullReportClickHandler()
		{
			this._onFullReportClick.Invoke();
		}

		private void OnOnInfoClick(int id)
		{
			this._playerInfoClick.Invoke(id);
		}

		private void HeroOnAvatarClick()
		{
			this._heroAvatarClick.Invoke();
		}

		#endregion

		#region INSPECTOR

		/// <summary>
		/// The three main containers are used by Preloader without null checks.
		/// </summary>
		[SerializeField, Header("MAIN CONTAINERS")]
		private GameObject _mainContainer;

		[SerializeField]
		private GameObject _bottomContainer;

		[SerializeField]
		private GameObject _preloader;

		//---------------------------------------------------------------------

		[SerializeField, Header("TOP INFO")]
		private Text _winDefeatLabel;

		[SerializeField]
		private ImageOverride _banner;

		[SerializeField]
		private Text _locationLabel;

		[SerializeField]
		private Text _locationValueLabel;

		[SerializeField]
		private Text _coordinatesLabel;

		[SerializeField]
		private Text _coordinatesValueLabel;

		[SerializeField]
		private Button _coordinatesButton;

		[SerializeField]
		private Text _dateLabel;

		[SerializeField]
		private Text _timeLabel;

		//---------------------------------------------------------------------

		[SerializeField, Header("TROPHY")]
		private GridLayoutGroup _trophyContainer;

		/// <summary>
		/// GetComponent checks only the instance's root, so ReportTrophyView must sit on the prefab
		/// root or the instance is logged and not added.
		/// </summary>
		[SerializeField]
		private GameObject _trophyPrefab;

		[SerializeField]
		private Text _trophyLabel;

		[SerializeField]
		private GameObject _trophyTitle;

		//---------------------------------------------------------------------

		[SerializeField, Header("BATTLE RESULT")]
		private Text _battleResultTitle;

		[SerializeField]
		private Text _heroName;

		[SerializeField]
		private ImageOverride _heroAvatar;

		[SerializeField]
		private Button _heroAvatarButton;

		[SerializeField]
		private Text _heroLevelTitle;

		[SerializeField]
		private Text _heroLevelValue;

		[SerializeField]
		private Text _heroExperienceTitle;

		[SerializeField]
		private Text _heroEnergyTitle;

		[SerializeField]
		private Text _monsterLiveTitle;

		[SerializeField]
		private ProgressBarView _heroExperienceProgress;

		[SerializeField]
		private ProgressBarView _heroEnergyProgress;

		[SerializeField]
		private ProgressBarView _monsterLiveProgress;

		[SerializeField]
		private ReportBonusView _simpleStrike;

		[SerializeField]
		private ReportBonusView _criticalStrike;

		//---------------------------------------------------------------------

		[SerializeField, Header("ATTACK / DEFENCE")]
		private ReportPlayerView _leftAttackDefenceContainer;

		[SerializeField]
		private ReportPlayerView _rightAttackDefenceContainer;

		//---------------------------------------------------------------------

		[SerializeField, Header("BONUSES")]
		private GameObject _bonusesBlock;

		[SerializeField]
		private Text _bonusesLabel;

		[SerializeField]
		private Text _noBonusesLabel;

		[SerializeField]
		private GameObject _bonusesInfoContainer;

		[SerializeField]
		private GameObject _noBonusesContainer;

		/// <summary>
		/// The children of this layout group form the bonus view pool that SetBonusesData reuses.
		/// </summary>
		[SerializeField]
		private VerticalLayoutGroup _bonusesContainer;

		/// <summary>
		/// ReportBonusView must sit on the root of this prefab, as GetComponent checks only the
		/// root.
		/// </summary>
		[SerializeField]
		private GameObject _bonusPrefab;

		//---------------------------------------------------------------------

		[SerializeField, Header("BOTTOM PANEL")]
		private Button _leftArrow;

		[SerializeField]
		private Button _rightArrow;

		[SerializeField]
		private Button _fullReportButton;

		[SerializeField]
		private Text _fullReportButtonText;

		/// <summary>
		/// Passed to PoolExtentions.GetInstance the first time ShowInfoBubble needs a bubble.
		/// </summary>
		[SerializeField]
		private BubbleInfoView _bubbleInfoViewPrefab;

		#endregion

		#region PRIVATE FIELDS

		/// <summary>
		/// Cached bubble from the pool, reused by later ShowInfoBubble calls.
		/// </summary>
		private BubbleInfoView _bubbleInfoView;

		/// <summary>
		/// These listener fields back the public events above; each one is invoked by one private
		/// handler in the EVENTS region.
		/// </summary>
		private readonly OneListener _onLeftArrow = new OneListener();

		private readonly OneListener _onRightArrow = new OneListener();

		private readonly OneListener _onFullReportClick = new OneListener();

		private readonly OneListener<int> _playerInfoClick = new OneListener<int>();

		private readonly OneListener _onCoordinatesClick = new OneListener();

		private readonly OneListener<int> _onPlayerCoordinatesClick = new OneListener<int>();

		private readonly OneListener _heroAvatarClick = new OneListener();

		private readonly OneListener _monsterInfoClick = new OneListener();

		/// <summary>
		/// Backs OnItemClick; invoked from OnItemClickHandler with a trophy's item and
		/// RectTransform.
		/// </summary>
		private OneListener<ItemLevelCount, RectTransform> _onItemClick = new OneListener<ItemLevelCount, RectTransform>();

		#endregion
	}
}
