using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Base for curve-driven tweens. Subclasses map the curve output, usually 0 to 1, onto a target
/// property.
/// </summary>
public abstract class TweenCurve : MonoBehaviour
{
    [SerializeField]
    private bool rollbackOrigin = false;

	[HideInInspector]
    public bool autoPlay = false;

    [SerializeField]
    public float curveSpeed = 1;

    /// <summary>
    /// Animation curve used on the tweening process.
    /// </summary>
    [HideInInspector]
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));

    public enum Style
    {
        /// <summary>
        /// Play the tween forward, then stop.
        /// </summary>
        Once,
        /// <summary>
        /// Play the tween in a loop.
        /// </summary>
        Loop,
        /// <summary>
        /// Play the tween back and forth.
		/// </summary>
        PingPong,
    }

    System.Action stopCallBack;

    /// <summary>
    /// Update the target's position immediately.
    /// </summary>
    public abstract void Rollback();

    /// <summary>
    /// Change position different than 0.0-1.0 range of time.
    /// </summary>
    protected abstract void OnUpdate(float factor);

    /// <summary>
    /// Called on the inherited classes when the tween playing is started.
    /// </summary>
    protected abstract bool OnPlay();

    /// <summary>
    /// Called on the inherited classes when the tween playing is stopped.
    /// </summary>
    protected abstract void OnStop();

    /// <summary>
    /// Set the callback after tween is finished on StopTween.
    /// </summary>
    public void SetStopCallback(System.Action stop)
    {
        stopCallBack = stop;
    }
    /// <summary>
    /// Returns is currently performing the animation.
    /// </summary>
    public bool isPlay
    {
        get
        {
            return playing;
        }
    }

    private bool playing;
    private float time;
    // Set once a Play has captured the target's origin; Rollback needs it.
    private bool captured;

    /// <summary>
    /// Automatically play the animation if it has the animation option.
    /// </summary>
    void Start()
    {
        if (autoPlay)
        {
            Play();
        }
    }

    void Update()
    {
        if (playing == false || animationCurve == null)
            return;

        // curveSpeed scales how fast the curve is walked, so a value of 2 finishes a one-second
        // curve in 0.5 seconds.
        time += Time.deltaTime * curveSpeed;

        // The curve is evaluated before the end check, so the last frame can pass a time beyond
        // the final key.
        OnUpdate(animationCurve.Evaluate(time));

        // Loop and PingPong post wrap modes never stop on their own, so they keep playing until
        // Stop is called.
        switch (animationCurve.postWrapMode)
        {
            // 시간이 마지막 키 프레임 시간보다 크면 멈춘다
            case WrapMode.Default:
            case WrapMode.Once:
            case WrapMode.ClampForever:
                if (time > animationCurve.keys[animationCurve.length - 1].time)
                {
                    Stop();
                }
                break;
        }
    }

    /// <summary>
    /// Play the tweener.
    /// </summary>
    public void Play(bool overlay = true)
    {
        if (playing == false || overlay)
        {
            time = 0;
            playing = true;
            // If the subclass has no target, the tween stops at once. The stop callback still
            // fires because playing was already set.
            captured = OnPlay();
            if(captured == false)
            {
                Stop();
            }
        }
    }

    /// <summary>
    /// Stop the tweener.
    /// </summary>
    public void Stop(bool rollback = false)
    {
        // time is reset even when not playing, and the rollback below also runs when not playing,
        // once a Play has captured an origin.
        time = 0;
        if (playing)
        {
            playing = false;
            OnStop();
            if (stopCallBack != null)
            {
                stopCallBack();
            }
        }
        if ((rollbackOrigin || rollback) && captured)
            Rollback();
    }

    public static void RegisterUndo(string name, params UnityEngine.Object[] objects) { }
}
