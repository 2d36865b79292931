/*
 * Component that only carries a goods name string for other code.
 */
using UnityEngine;

public class UIGoodsInfo : MonoBehaviour
{
    public string goodsName;
}
