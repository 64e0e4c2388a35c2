/*
 * Keeps a health bar floating above a location object. SetContet subscribes to the object's health
 * changes, picks a height offset by unit type and starts loading the bar prefab. Once the prefab
 * loads, OnViewUpdated takes the HealthToolTipView, picks the attack or defence sprite and pushes
 * the current health into it. The bar is active only while the object has health worth showing and
 * its raised position is inside the viewport. LateUpdate rechecks this, then moves and scales the
 * bar when the object is movable, the camera changed or health changed.
 */
using UnityEngine;
using Locations;
using Pirates;
using Utilities;

namespace Locations
{
    public class LocationHealthToolTip : ViewLoader
    {
        private LocationObject _locationObject;

        private HealthToolTipView _toolTipView;
        private RectTransform _toolTipTransform;
       
        private Transform _locationObjectTransform;
        private Camera _hudCamera;       

        private bool _forceUpdate;
        private LocationUnit _locationUnit;

        private bool _isHasHp;
        private bool _isVisible;

        private bool _invalid;

        public CameraController.Logic.CameraController CameraController { get; set; }
        public float AdditionalHeight { get; set; }

        public void SetContet(LocationObject locationObject, Camera hudCamera, bool isMovable)
        {
            _locationObject = locationObject;            
            _hudCamera = hudCamera;
            _locationObjectTransform = _locationObject.transform;
            // For movable objects the bar is repositioned every late frame, not only after camera
            // or health changes.
            _forceUpdate = isMovable;
            VIEW_UPDATED += OnViewUpdated;
            _locationObject.Health.CHANGE += HealthOnChange;
            // This has no effect until the view is loaded; OnViewUpdated calls it again at that
            // point.
            HealthOnChange(_locationObject.Health);
            _invalid = true;
            _locationUnit = locationObject as LocationUnit;
            LoadView ("GUI/Prefabs/ToolTips/UnitToolTip", false);

            if (_locationUnit != null && _locationUnit.UnitInfo != null)
            {
                // World-space lift above the object's position; unit types not listed here get 0.
                AdditionalHeight = GetHeight(_locationUnit.UnitInfo.type);                
            }
        }

        public override void Dispose()
        {
            VIEW_UPDATED -= OnViewUpdated;
            if (_locationObject)
            {
                _locationObject.Health.CHANGE -= HealthOnChange;
                _locationObject = null;
            }
            
            if (_toolTipTransform)
            {
                // Resets the loaded view's scale and fill sprite before the references are
                // dropped.
                _toolTipTransform.localScale = Vector3.one;
            }

            if (_toolTipView)
            {
                _toolTipView.SetSprite(true);
            }

            _toolTipView = null;
            _toolTipTransform = null;
            _hudCamera = null;
            _locationObjectTransform = null;
            base.Dispose();
        }

        private float GetHeight(Pirates.Records.UnitType type)
        {
            switch (type)
            {
                case Pirates.Records.UnitType.utArcher:
                    return 3.7f;
                case Pirates.Records.UnitType.utBerserker:
                    return 4.7f;
                case Pirates.Records.UnitType.utFatso:
                    return 4.3f;
                case Pirates.Records.UnitType.utGiant:
                    return 4f;
                case Pirates.Records.UnitType.utGroundHero:
                    return 5f;
                case Pirates.Records.UnitType.utKeeker:
                    return 3.5f;
                case Pirates.Records.UnitType.utPirate:
                    return 3.7f;
                case Pirates.Records.UnitType.utShaman:
                    return 3.2f;
                default:
                    return 0;
            }
        }

        private void HealthOnChange(Locations.Components.IHealth health)
        {
            if (_toolTipView)
            {
                // The bar hides when health is gone, or when health is full and TotalCount is not
                // positive. For example, Current 100 of Total 100 with TotalCount 0 hides it,
                // while Current 50 of 100 shows it at progress 0.5.
                if(health.Current <= 0f || (health.Current == health.Total && health.TotalCount <= 0))
                {
                    _isHasHp = false;
                }
                else
                {
                    _isHasHp = true;
                    _toolTipView.Progress = health.Current / health.Total;
                    if (health.TotalCount > 0)
                    {
                        // When TotalCount is positive, the text shows Count (Count 2 shows "2");
                        // otherwise the text is blank.
                        _toolTipView.Value = health.Count.ToString();
                    }
                    else
                    {
                        _toolTipView.Value = string.Empty;
                    }
                }
            
                UpdateVisibile ();
                // Makes the next late frame reposition the bar.
                _invalid = true;
            }
        }
            
        private void LateUpdate()
        {
            var view = View;

            if (view != null)
            {
                if (_forceUpdate || _locationObject.Location.CameraChanged || _invalid)
                {
                    var pos = _locationObjectTransform.position;
                    pos.y += AdditionalHeight;
                    // If building in repair mode and moving we should invalidate tooltip position
                    var viewportPoint = _hudCamera.WorldToViewportPoint(pos);
                    // There is no margin here, unlike the building tooltip: the bar hides as soon
                    // as its raised point leaves the 0 to 1 viewport range.
                    _isVisible = (viewportPoint.x >= 0 && viewportPoint.x <= 1 &&
                                  viewportPoint.y >= 0 && viewportPoint.y <= 1);
                    UpdateVisibile();

                    if (IsVisible)
                    {
                        _toolTipTransform.position = RectTransformUtility.WorldToScreenPoint (_hudCamera, pos);
                        if (CameraController && _toolTipView)
                        {
                            _toolTipView.UpdateScale(CameraController.RelativeCameraHeight);
                        }
                    }

                    // Cleared even when the bar is hidden, so an off-screen bar waits for the next
                    // camera change, movable-object frame or health change.
                    _invalid = false;
                }
            }
        }

        private bool IsVisible
        {
            get
            {
                return _isVisible && _isHasHp;
            }
        }

        private void UpdateVisibile()
        {
            var view = View;

            if (view)
            {
                // SetActive is called only when the active state actually has to change.
                if (_isHasHp && _isVisible)
                {
                    if (!view.activeSelf)
                    {
                        view.SetActive(true);
                    }
                }
                else if (view.activeSelf)
                {
                    view.SetActive(false);
                }
            }
        }

        private void OnViewUpdated(ViewLoader viewLoader)
        {
            if (View != null)
            {
                _toolTipView = View.GetComponent<HealthToolTipView>();

                if(_toolTipView && _locationUnit)
                {
                    _toolTipView.SetSprite(_locationUnit.ActorType == UnitActorType.Attack);
                }

                _toolTipTransform = View.GetComponent<RectTransform>();
                HealthOnChange (_locationObject.Health);
            }
        }
    }
}
