/*
 * Serializable shop card entry: a card number and an integer state.
 */
using UnityEngine;

[System.Serializable]
public class UserShopCardInfo
{
    public int cardNo;
    public int state;
}
