/// <summary>
/// Languages, 0 to Language_MAX - 1; (int) indexes LanguageData.Data.
/// </summary>
public enum LanguageType
{
    English = 0,
    Korean = 1,
    Language_MAX,
}
