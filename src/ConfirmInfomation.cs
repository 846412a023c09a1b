using UnityEngine;

/// <summary>
/// The confirmation section of the login form (LoginForm holds it).
/// </summary>
public class ConfirmInfomation : MonoBehaviour
{
}
