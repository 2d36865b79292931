using UnityEngine;

public class UICharacter : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Restarts the first child's animation each time the object is enabled, but only when the
    /// child has a NinjaAnimation.
    /// </summary>
    void OnEnable()
    {
        if (transform.childCount > 0)
        {
            GameObject ninja = transform.GetChild(0).gameObject;
            if(ninja.GetComponent<NinjaAnimation>() != null)
            {
                ninja.GetComponent<Animation>().enabled = true;
                ninja.GetComponent<NinjaAnimation>().Play(0);
            }
        }
    }
}
