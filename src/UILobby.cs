/*
 * Base lobby panel whose Init, ChangePage and OnMessage do nothing unless a subclass overrides
 * them.
 */
using UnityEngine;

public class UILobby : MonoBehaviour {

    void Start () {	
	}
	
	void Update () {
	
	}

    public virtual void Init()
    {
        
    }

    public virtual void ChangePage(UIMain.UIPage page)
    {

    }

    public virtual void OnMessage(UIMessage message)
    {
        
    }
}
