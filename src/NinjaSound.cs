using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the jump and wall clips for a ninja; it has no behaviour of its own.
/// </summary>
public class NinjaSound : MonoBehaviour
{
    public AudioClip PlayerJumpSND;
    public AudioClip PlayerWallSND;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
