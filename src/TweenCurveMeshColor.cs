/*
 * Tweens a MeshRenderer's material color from From to To by the base curve's factor, and captures
 * the starting color on play so Rollback can restore it.
 */
using UnityEngine;

public class TweenCurveMeshColor : TweenCurve
{
    [SerializeField]
    protected MeshRenderer target;
    public Color From = Color.white;
    public Color To = Color.white;

    private Color origin;
    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<MeshRenderer>();
        }
    }

    protected override void OnUpdate(float factor)
    {
        // The blend is not clamped, so a curve going past 0..1 pushes the color beyond From and
        // To.
        target.material.color = (From * (1f - factor) + To * factor);
    }

    protected override bool OnPlay()
    {
        if (target == null)
            return false;
        origin = target.material.color;
        return true;
    }

    protected override void OnStop()
    {
    }

    public override void Rollback()
    {
        target.material.color = origin;
    }
}
