/*
 * Extends WeaponThrow with a coin mode that fires amount pooled projectiles in one attack, each
 * with its own random spread.
 */
using UnityEngine;

public class WeaponMultiThrow : WeaponThrow {
	[SerializeField]
	int amount = 1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public override void OnAttackStart()
	{
		if(WeaponType == WeaponThrowType.coin)
		{
			for(int i = 0; i < amount; i++)
			{
				GameObject bulletInstance = GameObjectPool.instance.GetItem(Bullet);
				bulletInstance.SetActive(true);
				bulletInstance.transform.position = Muzzle.transform.position;
				player.AddWeaponBullet(bulletInstance);
				Vector3 throwDir = Vector3.zero;
				if (player.GetDirection == -1)
				{
					throwDir.x = -1;
				}
				else
				{
					throwDir.x = 1;
				}

				// Each coin's angle is drawn within 20 degrees of degree, so 30 gives 10 to 50,
				// and its force lies between 80% and 120% of speed.
				throwDir.y = GetThrowDegree(Random.Range(degree - 20, degree + 20));
				throwDir.Normalize();

				throwDir *= Random.Range(speed * 0.8f, speed * 1.2f);

				bulletInstance.GetComponent<ThrowObject>().Throw(player, throwDir, impactType, impactPower);
			}
		}
	}
}
