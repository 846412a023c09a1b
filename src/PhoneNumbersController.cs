using UnityEngine;

/// <summary>
/// The phone number section of the login form (LoginForm holds it).
/// </summary>
public class PhoneNumbersController : MonoBehaviour
{
}
