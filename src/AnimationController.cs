/*
 * Plays the legacy Animation at a list index, skipping indexes past the end and null entries.
 */
using UnityEngine;
using System.Collections.Generic;
public class AnimationController : MonoBehaviour {
	public List<Animation> Animations;
	public void PlayAnimation(int i)
	{
		if (Animations.Count>i)
			if (Animations[i]!=null)
				Animations[i].Play();
	}
}
