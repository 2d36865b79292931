/*
 * Holds a stage's bounds and animations. The top, left, right and bottom edges are read from the
 * positions of four assigned marker objects. Awake replaces the Animation component's clips with
 * the serialized array so that Play can pick one by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameStage : MonoBehaviour
{
    public AnimationClip[] animation;
    [SerializeField]
    private GameObject Roof;
    [SerializeField]
    private GameObject Left;
    [SerializeField]
    private GameObject Right;
    [SerializeField]
    private GameObject Bottom;
    private List<AnimationClip> animList = new List<AnimationClip>();

    // Use this for initialization
    void Awake()
    {
        Animation anim = gameObject.GetComponent<Animation>();
        foreach (AnimationState state in anim)
        {
            anim.RemoveClip(state.clip);
        }
        anim.clip = null;
        animList.Clear();

        // Clips are added under their own names and animList keeps the array order, so Play(i)
        // plays animation[i].
        for (int i = 0; i < animation.Length; i++)
        {
            gameObject.GetComponent<Animation>().AddClip(animation[i], animation[i].name);
            animList.Add(animation[i]);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    public float GetTopPosition()
    {
        return Roof.transform.position.y;
    }

    public float GetLeftPosition()
    {
        return Left.transform.position.x;
    }

    public float GetRightPosition()
    {
        return Right.transform.position.x;
    }

    public float GetBottomPosition()
    {
        return Bottom.transform.position.y;
    }

    public void Play(int animIndex)
    {
        // Setting the clip, then calling Stop and then Play, restarts the chosen clip from its
        // beginning even if it is already playing.
        gameObject.GetComponent<Animation>().clip = animList[animIndex];
        gameObject.GetComponent<Animation>().Stop();
        gameObject.GetComponent<Animation>().Play();
    }

    public void Stop()
    {
        gameObject.GetComponent<Animation>().Play();
    }
}
