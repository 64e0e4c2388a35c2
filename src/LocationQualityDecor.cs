/*
 * Decor variant; both overrides only call LocationQualityObjects, so it behaves exactly like that
 * class.
 */
using UnityEngine;

//for decor
public class LocationQualityDecor : LocationQualityObjects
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
