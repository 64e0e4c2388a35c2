/*
 * Wall variant; both overrides only call LocationQualityObjects, so it behaves exactly like that
 * class.
 */
using UnityEngine;

public class LocationQualityWall : LocationQualityObjects
{
	protected override void AutoLink ()
	{
		base.AutoLink ();
	}
	
	protected override void ApplyQuality (LocationQualityOptions options)
	{
		base.ApplyQuality (options);
	}
}
