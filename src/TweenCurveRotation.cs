/*
 * Rotates a transform's local rotation between two Euler angles by the base curve's factor,
 * keeping the rotation at play start for Rollback.
 */
using UnityEngine;

public class TweenCurveRotation : TweenCurve
{
    [SerializeField]
    protected Transform target;
    public Vector3 From;
    public Vector3 To;

    private Quaternion origin;

    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.transform;
        }
    }

    protected override void OnUpdate(float factor)
    {
        // Quaternion.Lerp clamps the factor and takes the shortest arc, so From 0 and To 360 on
        // one axis produce no turn.
        target.localRotation = Quaternion.Lerp(Quaternion.Euler(From), Quaternion.Euler(To), factor);
    }

    protected override bool OnPlay()
    {
        if (target == null)
            return false;

        origin = target.localRotation;
        return true;
    }

    protected override void OnStop()
    {
    }
    public override void Rollback()
    {
        target.localRotation = origin;
    }
}
