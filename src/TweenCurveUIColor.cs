/*
 * Tweens a UI Image's color from From to To by the base curve's factor, capturing the color at
 * play start so Rollback can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenCurveUIColor : TweenCurve
{
    [SerializeField]
    protected Image target;
    public Color From = Color.white;
    public Color To = Color.white;

    private Color origin;

    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<Image>();
        }
    }

    protected override void OnUpdate(float factor)
    {
        // The blend is unclamped. With From white and To black, factor 0.5 gives mid grey.
        target.color = (From * (1f - factor) + To * factor);
    }

    protected override bool OnPlay()
    {
        if (target == null)
            return false;

        origin = target.color;
        return true;
    }

    protected override void OnStop()
    {
    }
    public override void Rollback()
    {
        target.color = origin;
    }
}
