/*
 * Scales a transform's local scale from From to To by the base curve's factor, keeping the scale
 * at play start for Rollback.
 */
using UnityEngine;

public class TweenCurveScale : TweenCurve
{
    [SerializeField]
    protected Transform target;
    public Vector3 From;
    public Vector3 To;

    private Vector3 origin;

    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.transform;
        }
    }

    protected override void OnUpdate(float factor)
    {
        // Vector3.Lerp clamps the factor, so an overshooting curve stops at the end scales.
        target.localScale = Vector3.Lerp(From, To, factor);
        return;
    }

    protected override bool OnPlay()
    {
        if (target == null)
            return false;

        origin = target.localScale;
        return true;
    }
    protected override void OnStop()
    {

    }
    /// <summary>
    /// Rollback uses the origin captured from whichever target was set at the last Play.
    /// </summary>
    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public override void Rollback()
    {
        target.localScale = origin;
    }
}
