using UnityEngine;

/// <summary>
/// Forwards animation events from a child to its ancestors. The search starts at the parent so this
/// object's own handlers are skipped.
/// </summary>
public class UIAnimEvent : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnStartAttach()
    {
        transform.parent.SendMessageUpwards("OnStartAttach");
    }

    public void OnFinish()
    {
        transform.parent.SendMessageUpwards("OnFinish");
    }
}
