/*
 * Sends the player to this app's store page for a review, closes the popup and records the review
 * state as 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Rate : UIPopup
{
    void Start()
    {
    }

    void Update()
    {
    }

	public void OnReview()
	{
        // The store link is built from the running app's identifier.
        var url = string.Format("https://play.google.com/store/apps/details?id={0}", Application.identifier);

        Application.OpenURL(url);

		OnClosePopup();
		Immortal<UserDataManager>.instance.SetReviewState(1);
	}
}
