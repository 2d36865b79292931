using UnityEngine;

public class WeaponExplosionTrigger : MonoBehaviour {
	[SerializeField]
	GameObject explosionItem;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// Spawns a new explosion at pos owned by player; explosionItem must hold a WeaponExplosion.
	/// </summary>
	public void Explosion(Character player, Vector3 pos)
	{
		GameObject item = Instantiate(explosionItem);
		item.transform.position = pos;
		item.GetComponent<WeaponExplosion>().SetPlayer(player);
	}
}
