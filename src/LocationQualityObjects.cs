/*
 * Adds shadow control to the base behaviour. AutoLink finds the LocationObjectView on the same
 * object and records its shadow type. ApplyQuality restores that type when Shadows is on, or sets
 * None when it is off, and calls UpdateShadow either way.
 */
using UnityEngine;
using Locations;

public class LocationQualityObjects : LocationQualityBase {

	[SerializeField]
	private LocationObjectView _LocationView;

	[SerializeField]
	private LocationObjectView.ShadowType _origShadowType;

	protected override void AutoLink ()
	{
		base.AutoLink ();
		if(this._LocationView == null) {
			this._LocationView = GetComponent<LocationObjectView>();
		}
		
		// The original type is captured when AutoLink runs in Awake, before any tier could have
		// set it to None.
		if(this._LocationView != null) {
			this._origShadowType = this._LocationView.shadowType;
		}
	}
	
	
	protected override void ApplyQuality (LocationQualityOptions options)
	{
		base.ApplyQuality (options);

		if(this._LocationView != null)
		{
			if(options.Shadows)
			{
				this._LocationView.shadowType = _origShadowType;
				this._LocationView.UpdateShadow();
			}
			else
			{
				this._LocationView.shadowType = LocationObjectView.ShadowType.None;
				this._LocationView.UpdateShadow();
			}
		}
	}
}
