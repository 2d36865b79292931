/// <summary>
/// Word ids of the settings and shop labels.
/// </summary>
public enum Language_Type
{
    Sound = 901,
    Notification = 902,
    Language = 903,
    GooglePlay = 904,
    Review = 905,
    RemainRefresh = 906,
}
