/*
 * Turns touches on the battle field into fight actions for an attacking user, and shows a landing
 * zone picked from the defender's obstacles. The touch logic raises Landing with a position and
 * LandingEnd when the gesture ends. Landing only acts while the fight is in progress and the user
 * is the attacker. With an item selected, the point is clamped and scaled and passed to the fight
 * logic, a hero's aim marker is updated, and the camera is locked on success or an error message
 * is shown. LandingEnd clears the error flag and unlocks the camera.
 */
using System.Collections.Generic;
using Locations.Battle;
using Locations.Battle.Mediator;
using Locations.Managers;
using Pirates.Managers;
using Pirates.Types;
using Locations.Battle;
using Locations.Battle;
using UnityEngine;

using Common.Utilities;
using Injection;
using Locations;
using Locations.Battle;
using Pirates.Records;
using Pirates.UI;
using Managers;
using Constants;
using Pirates;
using MVC;
using Pirates.Managers;
using Pirates.Managers.Actions;
using Pirates.Types;
using Utilities;
using Net;

namespace Locations.Logics
{
	public class LocationBattleLanding : LocationLogic
	{
		[Inject]
		private LocationBattleTouchLogic _touchLogic;

		[Inject]
		private LocationBattleLogic _battleLogic;

		[Inject]
		private LocationFightLogic _fightLogic;

		[Inject]
		private LocationGeodataManager _geodataManager;

	    [Inject]
	    private LocationBattleLandingZoneLogic _landingZone;

		[Inject]
		private LocationViewManager _viewManager;

		[Inject]
		private LocationBattleUnitAimTargetLogic _battleUnitAimTargetLogic;

	    [Inject]
	    private GameStateManager _stateManager;

	    [Inject]
	    private GameConfiguration _gameConfiguration;

        [Inject] 
        private INotificationManager _notificationManager;

		/// <summary>
		/// Set when an error is handled and cleared only by HandleLandingEnd. This allows at most
		/// one error notification per landing gesture, even when touches repeat.
		/// </summary>
		private bool _isErrorShowed = false;

	    private readonly List<FightUnitMediator> _heroInBattle = new List<FightUnitMediator>();

		#region LocationLogic implementation

		protected override void Initialize()
		{
            _touchLogic.Landing += LandingHadler;
            _touchLogic.LandingEnd += HandleLandingEnd;
	        _heroInBattle.Clear();
		}

	    public override void Dispose()
	    {
           _touchLogic.Landing -= LandingHadler;
            _touchLogic.LandingEnd -= HandleLandingEnd;

            base.Dispose();
	    }

	    private void HandleLandingEnd()
	    {
	        _isErrorShowed = false;
	        LockCamera(false);
	    }

		#endregion

		private void LandingHadler(LocationBattleTouchLogic.TouchInfo touch)
		{
		    // Touches are dropped in the offline enemy battle state and during auto fight. A null
		    // state manager skips only the first check.
		    if ((_stateManager != null && _stateManager.Current == GameState.OFFLINE_ENEMY_BATTLE) || _battleLogic.IsAutoFight)
		    {
		        return;
		    }

            if (_fightLogic.FightState == FightState.IN_PROGRESS)
            {
                if (_battleLogic.IsAttacker && _battleLogic.Selected != null)
                {
                    Landing(touch.Position, _battleLogic.Selected, _battleLogic.SelectedCount);
                }
                else if (_battleLogic.IsAttacker && _battleLogic.Selected == null)
                {

                    // This hint is shown once per gesture and not in tutorial. It asks the user to
                    // pick units while any remain, or shows a hero message when only heroes
                    // remain. The flag is set even when both counts are zero.
                    if (!_isErrorShowed && !_fightLogic.IsTutorial)
                    {
                        if (_battleLogic.RemainingActors.Units.UnitCount != 0)
                        {
                            _notificationManager.NotifyError(UIText.SelectLandingUnits1);
                        }
                        else
                        {
                            if (_battleLogic.RemainingActors.Heroes.HeroCount != 0)
                            {
                                _notificationManager.NotifyError(UIText.TROOPS_DEPLOYED_HERO);
                            }
                        }
                        _isErrorShowed = true;
                    }

                    LockCamera(false);
                }
            }
		}

	    private void Landing(PointF point, FightItemInfo item, int count)
		{
			Point p = CorrectAndConvertLandingCoords(point);
		    AddActionResult result = _fightLogic.TryAddAction(item, p, count);

		    // This runs regardless of the success check below. Any result that carries an action
		    // and has an error other than the three hero-target errors updates the hero's aim
		    // marker. The position passed is the raw touch point cast to Point, not the corrected
		    // and scaled one.
		    if (item.ItemType == FightItemInfo.FightItemType.Hero && result.Error != AddActionError.HeroTargetNotFound && result.Error != AddActionError.HeroNotFound 
                && result.Error != AddActionError.HeroTargetWasSetup && result.Action != null)
			{
                SetHeroTarget(item.Id, item.OwnerId, result.Action.id, (Point)point);
			}
           
		    if (result.Error == AddActionError.Succsess)
		    {
		        LockCamera(true);
			}
		    else
		    {
		        ProcessError(result.Error);
		    }
		}

	    /// <summary>
	    /// Touches just outside the 0–48 field, within BattleLandingOffset, are pulled onto it,
	    /// with 47.9 keeping the upper edge below 48. The point is then scaled by 8. With an offset
	    /// of 1, x = -0.5 becomes 0, and x = 48.3 becomes 47.9 and then 383.2 before the Point
	    /// conversion. x = -2 is left as it is and becomes -16.
	    /// </summary>
	    private Point CorrectAndConvertLandingCoords(PointF point)
	    {
	        float offset = _gameConfiguration.BattleLandingOffset;

            if (point.x < 0f && point.x > -offset)
            {
                point.x = 0;
            }
            if (point.y < 0f && point.y > -offset)
            {
                point.y = 0;
            }

	        if (point.x >= 48f && point.x < 48f + offset)
	        {
	            point.x = 47.9f;
	        }
            if (point.y >= 48f && point.y < 48f + offset)
	        {
	            point.y = 47.9f;
	        }

            var p = (Point)(point * 8);
	        return p;
	    }

	    private bool ErrorHandler(FightItemInfo fightItem)
		{
			return false;
		}

		/// <summary>
		/// Only NoMoreItems, HeroNotFound, UnitLandingPlace, SpellLandingPlace and OutOfCount lead
		/// to a visible reaction; the other codes do nothing here. Each helper shows its message
		/// only while _isErrorShowed is clear.
		/// </summary>
		private void ProcessError(AddActionError error)
	    {
	        switch (error)
	        {
	            case AddActionError.FightDisposed:
	                break;
	            case AddActionError.NotAttacker:
	                break;
	            case AddActionError.Succsess:
	                break;
	            case AddActionError.NotImplemented:
	                break;
	            case AddActionError.ItemNotFound:
	                break;
	            case AddActionError.InvalidCount:
	                break;
	            case AddActionError.NoMoreItems:
	                ShowTroopsNextError();
	                return;
	            case AddActionError.UnitLandingPlace:
	                ShowInvalidLandingPlaceError();
	                break;
	            case AddActionError.SpellLandingPlace:
	                ShowSpellInvalidLandingError();
	                break;
	            case AddActionError.ItemLocked:
	                break;
	            case AddActionError.UncorrectPaidItemId:
	                break;
	            case AddActionError.HeroNotFound:
	                ShowTroopsNextError();
	                break;
	            case AddActionError.HeroTargetNotFound:
	                break;
	            case AddActionError.OutOfCount:
	                ShowTroopsOutOfMaxCountError();
	                break;
	            default:
	                break;
	        }
	    }

        /// <summary>
        /// Fetches the attacker hero's mediator. If that hero already targets the object whose id
        /// equals the action id, it returns false and leaves the marker as it is. Otherwise it
        /// shows the aim marker on the object found at that position in geodata, or hides it when
        /// nothing is there. It returns true when no hero is found.
        /// </summary>
        private bool SetHeroTarget(int heroId, int ownerId, int targetId, Point position)
        {
            FightUnitMediator mediator = _fightLogic.GetAttackerHero(heroId, ownerId);

            if (mediator != null)
            {
                TFightActor target = mediator.Target;
                if (target != null && target.FightObjectId == targetId)
                {
                    return false;
                }
                
                LocationObject locationObject = GetLocationObjectFromBuildingByCoords(position);
                if (locationObject != null)
                {
                    _battleUnitAimTargetLogic.ShowHeroTarget(mediator.LocationObject as LocationUnit, locationObject);
                }
                else
                {
                    _battleUnitAimTargetLogic.HideHeroTarget(mediator.LocationObject as LocationUnit);
                }
                
            }
            return true;
        }
        
        /// <summary>
        /// Sets the flag whether or not a message was shown. ShowTroopsOutOfMaxCountError below
        /// follows the same rule.
        /// </summary>
        private void ShowTroopsNextError()
        {
            if (_isErrorShowed == false)
            {
                _notificationManager.NotifyError(UIText.TroopsNext);
            }
            _isErrorShowed = true;
        }

        private void ShowTroopsOutOfMaxCountError()
        {
            if (_isErrorShowed == false)
            {
                _notificationManager.NotifyError(UIText.SQUAD_LIMIT);
            }
            _isErrorShowed = true;
        }

        /// <summary>
        /// Unlike the other helpers, this one sets the flag only when the message is actually
        /// shown, so during tutorial the flag stays clear. The camera is unlocked and the zone
        /// logic is asked to show the current zone on every call.
        /// </summary>
        private void ShowInvalidLandingPlaceError()
        {

            if (_isErrorShowed == false && _fightLogic.IsTutorial == false)
			{
                _notificationManager.NotifyError(UIText.LandingError);
                _isErrorShowed = true;
            }
            LockCamera(false);
            _landingZone.ShowCurrentZone();
        }

        /// <summary>
        /// The camera is unlocked even when the message is suppressed by the flag.
        /// </summary>
        private void ShowSpellInvalidLandingError()
        {
            if (_isErrorShowed == false)
            {
                _notificationManager.NotifyError(UIText.SpellError);
                _isErrorShowed = true;
            }
            LockCamera(false);
        }

	    private LocationObject GetLocationObjectFromBuildingByCoords(Point position)
	    {
	        return _geodataManager.Get(position);
	    }

	    /// <summary>
	    /// When _viewManager tests false, the lock state is left unchanged and only a log entry is
	    /// written.
	    /// </summary>
	    private void LockCamera(bool flag)
		{
			if (_viewManager)
			{
				_viewManager.LockCamera = flag;
			}
			else
			{
				Common.Utilities.Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "viewManager is null");
			}
		}
	}

    /// <summary>
    /// Shows one of seven zone objects chosen by the number of obstacles among the defender's
    /// buildings. It remembers the shown zone's renderer and original color so that ClearLanding
    /// can restore the color.
    /// </summary>
    public class LocationBattleLandingZoneLogic : LocationLogic
    {
        [SerializeField]
        private GameObject _zone01;

        [SerializeField]
        private GameObject _zone02;

        [SerializeField]
        private GameObject _zone03;

        [SerializeField]
        private GameObject _zone04;

        [SerializeField]
        private GameObject _zone05;

        [SerializeField]
        private GameObject _zone06;

        [SerializeField]
        private GameObject _zone07;

        [Inject]
        private BuildingRecordMap _buildingRecordMap;

        private GameObject _currentLandingZone;
        private readonly Dictionary<int, GameObject> _renderers = new Dictionary<int, GameObject>();
        /// <summary>
        /// The zone material's color as read when the zone was activated, restored by ClearLanding.
        /// </summary>
        private Color _currentZoneColor;
        private MeshRenderer _currentRenderer;

        /// <summary>
        /// Keys are obstacle counts from 0 to 7. Count 7 maps to _zone01, both 6 and 5 map to
        /// _zone02, and each lower count maps to the next zone, down to 0 with _zone07.
        /// </summary>
        private void Awake()
        {
            _renderers.Add(7, _zone01);
            _renderers.Add(6, _zone02);
            _renderers.Add(5, _zone02);
            _renderers.Add(4, _zone03);
            _renderers.Add(3, _zone04);
            _renderers.Add(2, _zone05);
            _renderers.Add(1, _zone06);
            _renderers.Add(0, _zone07);
            Common.Utilities.Logger.LogError("not implemented");
        }

        public void ShowCurrentZone()
        {
            Common.Utilities.Logger.LogError("not implemented");
        }
        
        /// <summary>
        /// Keeps the saved color's RGB and replaces only its alpha, so the stored _currentZoneColor
        /// itself stays unchanged.
        /// </summary>
        private void OnLandingAlphaValueChange(float value)
        {
            if (_currentRenderer)
            {
                _currentRenderer.material.color = new UnityEngine.Color(_currentZoneColor.r, _currentZoneColor.g, _currentZoneColor.b, value);
            }
        }

        /// <summary>
        /// Counts the obstacles among the defender's building ids. For example, ten buildings with
        /// three obstacles select key 3, which is _zone04. More than seven obstacles matches no
        /// key, so every zone stays hidden.
        /// </summary>
        public void SetDefenderBuildings(int[] buildingsId)
        {
            int obstacleCount = 0;
            foreach (int buildingId in buildingsId)
            {
                if (_buildingRecordMap.GetBuildingRecord(buildingId).BuildingType == TBuildingType.btObstacle)
                {
                    obstacleCount++;
                }
            }
            SetActiveLandingZone(obstacleCount);
        }

        /// <summary>
        /// Hides every zone and writes the saved color back to the current material before dropping
        /// the renderer. This undoes any alpha change made through OnLandingAlphaValueChange.
        /// </summary>
        public void ClearLanding()
        {
            if (_renderers == null) return;

	        foreach(var go in _renderers.Values)
	        {
		        go.SetActive(false);
	        }

	        if (_currentRenderer != null)
	        {
		        _currentRenderer.material.color = _currentZoneColor;                        
	        }
	        
            _currentLandingZone = null;
	        _currentRenderer = null;
	        _currentZoneColor = new Color();
        }

        /// <summary>
        /// Hides every zone first. When the count has no key, the method returns with all zones
        /// hidden and the current zone, renderer and color fields unchanged. Otherwise it activates
        /// the zone and saves its renderer and material color.
        /// </summary>
        public void SetActiveLandingZone(int obstacleCount)
        {
            foreach (var kvp in _renderers)
            {
                kvp.Value.SetActive(false);
            }

            GameObject value;
            _renderers.TryGetValue(obstacleCount, out value);
            if (!value) return;

            value.SetActive(true);
            _currentLandingZone = value;
            if (_currentLandingZone)
            {
                _currentRenderer = _currentLandingZone.GetComponent<MeshRenderer>();
            }
            if (_currentRenderer)
            {
                _currentZoneColor = _currentRenderer.material.color;
            }
        }
    }
}
