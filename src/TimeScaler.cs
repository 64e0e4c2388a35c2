/*
 * Pushes an inspector-set time scale into Unity's global Time.timeScale, writing it only when the
 * value differs from the last one applied.
 */
using UnityEngine;

public class TimeScaler : MonoBehaviour
{
    [SerializeField][Range(0,1)]private float _timeScale = 1;
    private float _currentTimeScale;

    private void LateUpdate()
    {
        if(_currentTimeScale == _timeScale)
            return;

        Time.timeScale = _timeScale;
        _currentTimeScale = Time.timeScale;
    }
}
