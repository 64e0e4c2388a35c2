/*
 * Turns off the Animator on this object when asked, looking it up once and caching it.
 */
using UnityEngine;

public class ButtonAnimationCrutch : MonoBehaviour
{
    private Animator _animator;

    private Animator Animator
    {
        get
        {
            if (!_animator) _animator = GetComponent<Animator>();
            return _animator;
        }
    }

    public void DisableAnimator()
    {
        if (Animator) Animator.enabled = false;
    }
}
