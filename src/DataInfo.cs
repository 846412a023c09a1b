/// <summary>
/// PlayerPrefs keys of the signed-in account.
/// </summary>
public static class DataInfo
{
    /// <summary>
    /// The user id, stored as an int.
    /// </summary>
    public const string KEY_USER_ID = "KEY_USER_ID";
    public const string KEY_TOKEN = "KEY_TOKEN";
}
