/*
 * Singleton holding shared UI assets; its gem and gold icons label prices.
 */
using UnityEngine;

public class UIConfig : MonoBehaviourSingleton< UIConfig >
{
    public GameObject	freeCardGoods;
	public Sprite		gemIcon;
	public Sprite		goldIcon;
}
