using UnityEngine;

/// <summary>
/// World map location marker state; UILocation reads Pendding as not cleared yet.
/// </summary>
public class UILocationButton : MonoBehaviour
{
    public enum LocationState
    {
        Pendding,
    }
}
