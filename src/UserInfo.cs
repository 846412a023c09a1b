using System.Collections.Generic;

/// <summary>
/// Reply of the user info request: the parent account, its learner profiles and the unread
/// notification count.
/// </summary>
public class UserInfo
{
    public UserInfoDetail info = new UserInfoDetail();
    public List<UserItem> users = new List<UserItem>();
    public int notifyCounter;
}
