/// <summary>
/// Makes the random part of the ranking user key.
/// </summary>
public static class GenerateUserIndex
{
    public static string GenRandomUserKey()
    {
        return System.Guid.NewGuid().ToString("N").Substring(0, 12).ToUpper();
    }
}
