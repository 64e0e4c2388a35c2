/*
 * Drives a character's facing and animation toward a point given from outside. SetTargetPoint
 * stores the rotation and position, and each frame Update eases the rotation and then chooses Run
 * or Stay by distance. MovingEnd clears both targets.
 */
using UnityEngine;

public class MoveOnMouseClick : MonoBehaviour 
{
	public Animator Animator;
	public Animation Animation;
	public float moveSpeed = 0f;
	Transform myTransform;
	Vector3? destinationPosition;
	float destinationDistance;
	[SerializeField]bool _isMoving;
	Quaternion? targetRotation;
	void Start () 
	{
		myTransform = transform;
	}

	void Update () 
	{
		RotationHandel ();
		MovingHandler ();
	}

	void RotationHandel()
	{
		if (!targetRotation.HasValue) return;
		// The lerp factor is moveSpeed, so rotation stays still while moveSpeed is 0 and
		// progresses at 3 per second once running.
		myTransform.rotation = Quaternion.Lerp (myTransform.rotation, targetRotation.Value, moveSpeed * Time.deltaTime);
	}

	public void SetTargetPoint(Quaternion tartget,Vector3 targetPoint)
	{
		targetRotation = tartget;
		destinationPosition = targetPoint;
	}

	public void MovingEnd()
	{
		targetRotation = null; 
		destinationPosition = null;
		Animation.Stop();
		Animation.Play("Stay");
	}

	void MovingHandler()
	{
		if (!destinationPosition.HasValue)
			return;
		destinationDistance = Vector3.Distance(destinationPosition.Value, myTransform.position);
		// Closer than 0.5 counts as arrived; exactly 0.5 matches neither branch and leaves the
		// state unchanged.
		if(destinationDistance < 0.5f)
		{
			moveSpeed = 0;
			if (!Animation.IsPlaying("Stay"))
			{
				Animation.Stop();
				Animation.Play("Stay");
			}
		}
		else if(destinationDistance > 0.5f)
		{
			moveSpeed = 3.0f;
			Animation.CrossFade("Run",1.0f);
		}
	}
}
