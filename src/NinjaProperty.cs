using UnityEngine;

/// <summary>
/// Numbers kept on a ninja prefab: HP by level, read from the prefab itself, and the trail.
/// </summary>
public class NinjaProperty : MonoBehaviour
{
	[SerializeField]
	private float DefaultHP;
	[SerializeField]
	private float[] HPLv;
	[SerializeField]
	private GameObject Trail;

	/// <summary>
	/// Same 1-based level rule and percent scaling as the weapon damage table.
	/// </summary>
	public float GetHP(int lv)
	{
		if (lv < 1 || lv > HPLv.Length)
			lv = 1;
		return DefaultHP * HPLv[lv - 1] / 100f;
	}

	public void SetTrailEnable(bool enable)
	{
		Trail.SetActive(enable);
	}
}
