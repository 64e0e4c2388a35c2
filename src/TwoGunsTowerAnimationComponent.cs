/*
 * Aims a two-gun tower by turning the horizontal direction to a target into a yaw angle and giving
 * it to the gun whose arc covers it. Each gun's arc is _gunRange degrees wide, centred on a fixed
 * yaw: 135 for the right gun and 225 for the left. The chosen gun turns about local Z by its
 * offset from centre, plays its attack state and becomes the view's spawn point, while the other
 * gun returns to rest. Outside both arcs both guns rest and the default spawn point is used.
 * Attack works only through RotateTo.
 */
using UnityEngine;
using Locations;

public class TwoGunsTowerAnimationComponent : AnimationComponentBase
{
    [SerializeField]
    private LocationObjectView _locationObjectView;

    [SerializeField]
    private Transform _rightGun;

    [SerializeField]
    private Transform _leftGun;

    [SerializeField]
    private Transform _rightSpawnPoint;

    [SerializeField]
    private Transform _leftSpawnPoint;

    [SerializeField]
    private Transform _defaultSpawnPoint;

    [Range(0, 360)]
    [SerializeField]
    private float _gunRange = 140;

    /// <summary>
    /// Arc centres in degrees of world yaw. They are fixed in code, not serialized.
    /// </summary>
    private float _rightGunCenterAngle = 135;
    private float _leftGunCenterAngle = 225;

    private string _rightGunAttackTrigger = "Shoot_1";
    private string _leftGunAttackTrigger = "Shoot_2";

    private AnimationMediator _animator;
    private CoordinateConverter _coordinateConverter;

    public Transform RightSpawnPoint
    {
        get { return _rightSpawnPoint; }
    }

    public Transform LeftSpawnPoint
    {
        get { return _leftSpawnPoint; }
    }

    public override AnimationMediator Animator
    {
        // With nothing cached, GetAnimator searches the children, caches the result and reads its
        // parameters.
        get { return _animator ?? GetAnimator(); }
        set
        {
            _animator = value;
            GetAnimatorParametrs();
        }
    }

    protected override AnimationMediator GetAnimator()
    {
        _animator = gameObject.GetComponentInChildren<AnimationMediator>();
        GetAnimatorParametrs();

        return _animator;
    }

    public override void Attack(LocationObject target, float timeToGenerateDamage, float timeToNextAttack, float passedTime = 0f)
    {
        RotateTo(target.transform.position);
    }

    public override void RotateTo(Vector3 targetPosition)
    {
        var adjustedTargetPosition = targetPosition;
        var position = transform.position;
        // Flattening to the target's height keeps the direction horizontal, so only yaw matters.
        position.y = adjustedTargetPosition.y;

        var dir = adjustedTargetPosition - position;
        // A target at the tower's own horizontal position gives a zero vector, which LookRotation
        // can't use, so the guns are left as they are.
        if (dir == Vector3.zero)
        {
            return;
        }

        var rotation = Quaternion.LookRotation(dir);
        // eulerAngles.y lies in [0, 360), the same scale as the centre angles.
        var rotationY = rotation.eulerAngles.y;

        RotateGuns(rotationY);
    }

    private void RotateGuns(float angle)
    {
        // -1 marks a gun whose arc does not contain the angle.
        var angleRightGun = -1f;
        var angleLeftGun = -1f;

        // With the default 140-degree range, the left arc is 155 to 295 and the right arc 65 to
        // 205, so yaws from 155 to 205 fall in both.
        if (angle >= _leftGunCenterAngle - _gunRange / 2 && angle <= _leftGunCenterAngle + _gunRange / 2)
        {
            angleLeftGun = angle - _leftGunCenterAngle;
        }

        if (angle >= _rightGunCenterAngle - _gunRange / 2 && angle <= _rightGunCenterAngle + _gunRange / 2)
        {
            angleRightGun = angle - _rightGunCenterAngle;
        }

        if (angleLeftGun != -1f && angleRightGun != -1f)
        {
            // In the overlap the gun whose centre is nearer wins, and ties go to the right gun.
            // Yaw 170 is 35 from the right centre and 55 from the left, so the right gun fires.
            if (Mathf.Abs(angleLeftGun) < Mathf.Abs(angleRightGun))
            {
                SetLeftRotation(angleLeftGun);
            }
            else
            {
                SetRightRotation(angleRightGun);
            }
        }
        else if (angleLeftGun != -1f)
        {
            SetLeftRotation(angleLeftGun);
        }
        else if (angleRightGun != -1f)
        {
            SetRightRotation(angleRightGun);
        }
        else
        {
            // With the defaults this branch handles yaws below 65 or above 295.
            SetDefaultRotations(_rightGun);
            SetDefaultRotations(_leftGun);
            SetSpawnPoint(_defaultSpawnPoint);
        }
    }

    private void SetRightRotation(float angle)
    {
        var rootRotation = _rightGun.localRotation.eulerAngles;
        // Only local Z is replaced, keeping the gun's other axes. For example, yaw 170 sets the
        // right gun's Z to 35.
        rootRotation.z = angle;
        _rightGun.localRotation = Quaternion.Euler(rootRotation);

        Animator.Play("Attack");

        SetSpawnPoint(_rightSpawnPoint);
        SetDefaultRotations(_leftGun);
    }

    private void SetLeftRotation(float angle)
    {
        var rootRotation = _leftGun.localRotation.eulerAngles;
        rootRotation.z = angle;
        _leftGun.localRotation = Quaternion.Euler(rootRotation);

        Animator.Play("Attack1");

        SetSpawnPoint(_leftSpawnPoint);
        SetDefaultRotations(_rightGun);
    }

    private void SetDefaultRotations(Transform root)
    {
        if (root)
        {
            var rootRotation = root.localRotation.eulerAngles;
            rootRotation.z = 0f;
            root.localRotation = Quaternion.Euler(rootRotation);
        }
    }

    private void SetSpawnPoint(Transform point)
    {
        if (!_locationObjectView)
        {
            return;
        }

        // The view's spawn point follows whichever gun aimed last, or the default point when
        // neither could.
        _locationObjectView.SpawnPoint = point;
    }
}
