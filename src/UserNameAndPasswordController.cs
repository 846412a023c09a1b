using UnityEngine;

/// <summary>
/// The user name and password section of the login form (LoginForm holds it).
/// </summary>
public class UserNameAndPasswordController : MonoBehaviour
{
}
