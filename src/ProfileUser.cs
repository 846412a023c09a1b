/// <summary>
/// Reply of the profile request; data is null for a learner with no progress yet.
/// </summary>
public class ProfileUser
{
    public ProfileUserData data;
}
