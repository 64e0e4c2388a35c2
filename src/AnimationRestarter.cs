/*
 * Restarts the Animator and legacy Animation on this object from the start, on the R key or a
 * RestratAnimation call.
 */
using UnityEngine;

public class AnimationRestarter : MonoBehaviour
{
	private Animator Animator;
	private Animation Animation;

	void Awake()
	{
		Animator = GetComponent<Animator>();
		Animation = GetComponent<Animation>();
	}

	void Update()
	{
		if(Input.GetKeyDown(KeyCode.R))
		{
			RestratAnimation();
		}
	}

	public void RestratAnimation()
	{
		if (Animator!=null)
		{
			Animator.StopPlayback();
			// Replays layer 0's current state from normalized time zero.
			Animator.Play(Animator.GetCurrentAnimatorStateInfo(0).fullPathHash, 0, 0f);
		}
		
		if (Animation!=null)
		{
			Animation.Stop();
			Animation.Play();
		}
	}
}
