/*
 * Toggles a location marker between its unselected and cleared objects: SetState shows the
 * unselected one only for Pendding, and the cleared one for any other value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocation : MonoBehaviour
{
    [SerializeField]
    int LocationIndex;
    public int GetLocationIndex { get { return LocationIndex; } }

    [SerializeField]
    GameObject Unselected;
    [SerializeField]
    GameObject Cleard;

    /// <summary>
    /// Start resets to the pending look, so a SetState call made before Start is overwritten.
    /// </summary>
    void Start()
    {
        Unselected.SetActive(true);
        Cleard.SetActive(false);
    }
    void Update()
    {
              
    }

    public void SetState(int state)
    {
        if (state == (int)UILocationButton.LocationState.Pendding)
        {
            Unselected.SetActive(true);
            Cleard.SetActive(false);
        }
        else
        {
            Unselected.SetActive(false);
            Cleard.SetActive(true);
        }

    }
}
