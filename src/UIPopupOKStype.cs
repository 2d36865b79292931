/// <summary>
/// Which buttons a popup offers: OK alone, or OK and Cancel.
/// </summary>
public enum UIPopupOKStype
{
    OKOnly,
    OKCancel,
}
