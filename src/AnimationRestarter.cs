using UnityEngine;

public class AnimationRestarter : MonoBehaviour
{
	private Animator Animator;
	private Animation Animation;

	void Awake()
	{
		Animator = GetComponent<Animator>();
		// Either component may be absent.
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
			Animator.StartPlayback();
		}
		
		if (Animation!=null)
		{
			// Stopping first makes Play restart rather than continue.
			Animation.Stop();
			Animation.Play();
		}
	}
}
