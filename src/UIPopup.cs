/*
 * Base popup behaviour: OnClosePopup asks UIManager's popup controller to close, and ClosePopup
 * and OnMessage are empty overridable hooks.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
	void Start ()
	{
			
	}
		
	void Update ()
	{
			
	}

	public void OnClosePopup()
	{
		MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup (false);
	}
	public virtual void ClosePopup()
	{
		
	}
	public virtual void OnMessage(UIMessage message)
	{
			
	}
}
