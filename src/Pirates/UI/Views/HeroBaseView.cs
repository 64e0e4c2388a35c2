/*
 * Empty common base type for the panels the hero window switches between.
 */
using UnityEngine;
using Core;

namespace Pirates.UI.Views
{
	public abstract class HeroBaseView : BehaviourComponent
	{
	}
}
