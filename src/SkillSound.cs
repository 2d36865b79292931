using UnityEngine;

/// <summary>
/// Holds the clips a skill plays when it starts and when it hits.
/// </summary>
public class SkillSound : MonoBehaviour {
	public AudioClip ActiveSND;
	public AudioClip HitSND;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
