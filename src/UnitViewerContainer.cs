/*
 * Holds one spawned unit instance and forwards animation commands to it.
 */
using UnityEngine;

public class UnitViewerContainer : MonoBehaviour
{
	private Animator currentAnimator;
	private  UnitAnimationComponent animationComponent;

	/// <summary>
	/// Animator speed is randomized between 0 and 1 so the copies do not animate in step. A prefab
	/// without an Animator gets no UnitAnimationComponent, and the command methods below then do
	/// nothing.
	/// </summary>
	public GameObject CreateUnit(GameObject prefab, Vector3 position)
	{
		var go = Instantiate(prefab, position, Quaternion.identity);
		if (go == null)
			return null;
		go.transform.SetParent(transform);
		currentAnimator = go.GetComponent<Animator> ();
		if (currentAnimator != null)
		{
			animationComponent = go.AddComponent<UnitAnimationComponent>();	
			if (animationComponent != null)
			{
				currentAnimator.speed = Random.Range(0.0f, 1.0f);
			}
		}
		return go;
	}

	public void Attack()
	{
		if (animationComponent)
			animationComponent.Attack (-1f, -1f, 0f);
	}

	public void Die()
	{
		if (animationComponent)
			animationComponent.Die (true);
	}

	public void Run()
	{
		if (animationComponent)
			animationComponent.IsRunning = true;
	}

	public void Idle()
	{
		if (animationComponent)
			animationComponent.Idle ();
	}

	public void Stop()
	{
		if (currentAnimator)
			currentAnimator.Stop ();
	}

	public void Play()
	{
		if (currentAnimator)
			currentAnimator.Play ("Run");
	}

}
