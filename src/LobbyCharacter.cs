/*
 * Shows one selectable ninja model in the lobby. The first SetNinja call builds a hidden child for
 * every ninja that NinjaList can create, and later calls only switch which child is active. Each
 * switch keeps the current animation index and carries its playback time over from the outgoing
 * model, so the new model continues mid-animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LobbyCharacter : Character
{
	List<GameObject> ninjaList = new List<GameObject>();

	void Awake()
	{
		base.Awake();

		// Clears every Rigidbody2D constraint so the body can move and rotate freely, then caches
		// the body in objectRigidbody2d for the base class.
		GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
		objectRigidbody2d = GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	protected void Start ()
	{
	}
	
	// Update is called once per frame
	protected void Update ()
	{
		base.Update();
	}

	protected override void OnCollisionEnter2D(Collision2D collision)
	{
		base.OnCollisionEnter2D(collision);
	}

	void InitNinja()
	{
		int ninjaCount = MonoBehaviourSingleton<NinjaList>.instance.TotalNinjaCount();
		// CreateNinja is called with 1 to the total count, so list slot i-1 holds ninja i;
		// SetNinja depends on this offset.
		for (int i = 1; i <= ninjaCount; i++) {
			GameObject ninja = MonoBehaviourSingleton<NinjaList>.instance.CreateNinja (i);

			ninja.transform.SetParent (gameObject.transform);
			ninja.transform.localPosition = Vector3.zero;
			ninja.transform.localScale = Vector3.one;
			ninja.SetActive (false);

			ninjaList.Add (ninja);
		}
	}

	#region public
	public void SetNinja(int ninjaIndex)
	{
		// An empty list is taken to mean the models were never built, so they are created lazily
		// here.
		if (ninjaList.Count == 0) {
			InitNinja ();
		}

		// Indexes are 1-based: with 5 ninjas only 1 to 5 switch models, and 0, negatives or 6 are
		// ignored after the list is built.
		if (ninjaIndex <= 0)
			return;

		if (ninjaIndex > ninjaList.Count)
			return;

		// The time is read from the model shown until now, before it is hidden.
		float animTime = 0f;
		if (PlayerPrefab != null) {
			animTime = PlayerPrefab.GetComponent<NinjaAnimation> ().GetAnimCurrentTime (currentAnimIndex);
			PlayerPrefab.SetActive (false);
		}

		if (gameObject.activeSelf == false) {
			gameObject.SetActive (true);
		}
			
		// Index 3 selects ninjaList[2], which starts the same animation index at the saved time.
		PlayerPrefab = ninjaList [ninjaIndex - 1];
		PlayerPrefab.SetActive (true);
		PlayerPrefab.GetComponent<NinjaAnimation> ().ChangeAnimation (currentAnimIndex, animTime);
	}

	IEnumerator ShowWait(System.Action callback)
	{
		yield return new WaitForSeconds (0.01f);

		callback();
	}
	#endregion

	#region virtual
	protected override void PlayJumpAnim(int dir)
	{
		// dir is ignored; the jump clip always plays.
		PlayerPrefab.GetComponent<NinjaAnimation>().Play((int)NinjaAnimType.jump);
	}
	#endregion
}
