/*
 * Moves a transform from From to To by the base curve's factor, in local or world space per
 * isLocal. The position at play start is kept for Rollback.
 */
using UnityEngine;

public class TweenCurvePosition : TweenCurve
{
    [SerializeField]
    protected Transform target;
    [SerializeField]
    protected bool isLocal = false;
    public Vector3 From;
    public Vector3 To;

    private Vector3 origin = Vector3.zero;
    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.transform;
        }
    }
    protected override void OnUpdate(float factor)
    {
        if (isLocal)
            target.localPosition = Vector3.Lerp(From, To, factor);
        else
            target.position = Vector3.Lerp(From, To, factor);
    }
    protected override bool OnPlay()
    {
        if (target == null)
            return false;

        if(isLocal)
            origin = target.localPosition;
        else
            origin = target.position;
        return true;
    }

    protected override void OnStop()
    {
    }

    /// <summary>
    /// origin stays from the last Play, so a Rollback after switching targets moves the new target
    /// to the old one's start.
    /// </summary>
    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public override void Rollback()
    {
        if (isLocal)
            target.localPosition = origin;
        else
            target.position = origin;
    }
}
