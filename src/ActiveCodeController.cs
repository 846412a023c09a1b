using UnityEngine;

/// <summary>
/// The activation code section of the login form (LoginForm holds it).
/// </summary>
public class ActiveCodeController : MonoBehaviour
{
}
