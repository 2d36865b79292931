using System.Collections; using System.Collections.Generic; using UnityEngine;
/// <summary>
/// Holds the start and hit clips a weapon plays.
/// </summary>
public class WeaponSound : MonoBehaviour
{
    public AudioClip ActiveSND;
    public AudioClip HitSND;
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
}
