/*
 * Wraps a legacy Animation component, fetched from the same GameObject on first use and cached.
 * Play runs a named clip at a given speed only if a state with that name exists; unknown names are
 * ignored.
 */
using UnityEngine;

public class SimpleAnimationComponent : MonoBehaviour
{
    private Animation _animation;

    public SimpleAnimationComponent() { }

    private Animation CurrenAnimation
    {
        get
        {
            if (!_animation)
            {
                _animation = GetComponent<Animation>();
            }

            return _animation;
        }
    }

    public void Play(string animationKey, float speed = 1)
    {
        if (!CurrenAnimation)
        {
            return;
        }

        foreach (AnimationState state in CurrenAnimation)
        {
            if (state.name == animationKey)
            {
                // The speed is set on the state before Play so the clip starts at that rate.
                state.speed = speed;
                CurrenAnimation.Play(animationKey);

                break;
            }
        }
    }
}
