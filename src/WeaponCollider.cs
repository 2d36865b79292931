using UnityEngine;

/// <summary>
/// Forwards trigger hits to eventReceiver with a position, using collisionPoint if set and its own
/// position otherwise.
/// </summary>
public class WeaponCollider : MonoBehaviour {

    [SerializeField]
    GameObject collisionPoint;

    Vector3 collisionPos = Vector3.zero;
    public IWeaponCollider eventReceiver;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Nothing is sent until an owner registers itself as receiver in its Start.
        if(eventReceiver != null)
        {
            if (collisionPoint != null)
            {
                collisionPos = collisionPoint.transform.position;
            }
            else
            {
                collisionPos = gameObject.transform.position;
            }
            eventReceiver.OnCollisionEvent(collision, collisionPos);
        }
    }
}
