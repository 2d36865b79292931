/*
 * Fades a UI Text's alpha from From to To by the base curve's factor. It keeps the color channels
 * the text had at play start, and Rollback restores that whole color.
 */
using UnityEngine;
using UnityEngine.UI;

public class TweenCurveUITextAlpha : TweenCurve
{
    [SerializeField]
    protected Text target;
    public float From = 0.0f;
    public float To = 1.0f;

    private Color origin;

    private void Awake()
    {
        if (target == null)
        {
            target = gameObject.GetComponent<Text>();
        }
    }

    protected override void OnUpdate(float factor)
    {
        // A copy of origin takes the frame's alpha, so Rollback restores the alpha at play start.
        Color color = origin;
        // The alpha is unclamped: From 0, To 1 and factor 0.25 give 0.25.
        color.a = (From * (1f - factor) + To * factor);
        target.color = color;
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
