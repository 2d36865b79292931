/*
 * Pairs the object that was hit with its hit information.
 */
using UnityEngine;

public class PlayAttackInfo
{
    public GameObject hitObject;
    public PlayHitInfo hitInfo;
}
