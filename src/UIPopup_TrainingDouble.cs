using UnityEngine;

public class UIPopup_TrainingDouble : UIPopup
{
	private int slotNo;

	private bool showAdsFlag;

	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// Clears the ad guard, then hides and disables the gold/gem bar each time a slot is opened.
	/// </summary>
	public void Open(int slotNo)
	{	
		this.slotNo = slotNo;

		showAdsFlag = false;

		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.Show(false, false, false);
		MonoBehaviourSingleton<UIManager>.instance.GetGoldGem.SetEnable(false);
	}

	public void OnGetDouble()
    {
		MonoBehaviourSingleton<SoundManager>.instance.PlayButtonClick2();
	}
};
