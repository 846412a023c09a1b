/// <summary>
/// One learner profile of the account; its id is the profile id of the other requests.
/// </summary>
public class UserItem
{
    public int id;
    public string avatar;
    public int gender;
}
