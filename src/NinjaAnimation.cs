using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Animation indices refer to the order of the Animation component's states after rebuilding, not
/// directly to the inspector array.
/// </summary>
public class NinjaAnimation : MonoBehaviour
{
    public AnimationClip[] animation;
    private List<AnimationClip> animList = new List<AnimationClip>();
    private int currentAnimIndex;

    // Use this for initialization
    void Awake()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        // The clips are listed first, since removing while enumerating the states skips every other one.
        animList.Clear();
        foreach (AnimationState state in anim)
        {
            animList.Add(state.clip);
        }
        foreach (AnimationClip clip in animList)
        {
            anim.RemoveClip(clip);
        }
        anim.clip = null;
        animList.Clear();

        for (int i = 0; i < animation.Length; i++)
        {
            gameObject.GetComponent<Animation>().AddClip(animation[i], animation[i].name);
        }
        foreach (AnimationState state in anim)
        {
            if (state.clip != null)
            {
                animList.Add(state.clip);
            }
        }

        // Disabled after setup; enabling it later triggers OnEnable, which starts playback.
        gameObject.GetComponent<NinjaAnimation>().enabled = false;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {
        gameObject.GetComponent<Animation>().Play();
    }

    public void Play(int animIndex)
    {
        gameObject.GetComponent<Animation>().clip = animList[animIndex];
        gameObject.GetComponent<Animation>().Play();
    }

    public float GetAnimCurrentTime(int animIndex)
    {
        return gameObject.GetComponent<Animation>()[animList[animIndex].name].time;
    }

    /// <summary>
    /// Switches clips while keeping the playback position, so the new clip continues from prevTime.
    /// </summary>
    public void ChangeAnimation(int animIndex, float prevTime)
    {
        currentAnimIndex = animIndex;
        gameObject.GetComponent<Animation>().clip = animList[animIndex];
        gameObject.GetComponent<Animation>()[animList[animIndex].name].time = prevTime;
        gameObject.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Applies only to the clip last chosen by ChangeAnimation; Play does not update
    /// currentAnimIndex.
    /// </summary>
    public void SetSpeed(float speed)
    {
        gameObject.GetComponent<Animation>()[animList[currentAnimIndex].name].speed = speed;
    }
}
