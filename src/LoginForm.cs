/*
 * Stores references to three login controllers, a confirmation component and several screen
 * objects, and has no behaviour of its own.
 */
using TMPro;
using UnityEngine;

public class LoginForm : MonoBehaviour
{
    public UserNameAndPasswordController type_1;
    public PhoneNumbersController type_2;
    public ActiveCodeController type_3;
    public ConfirmInfomation confirm;
    public GameObject BtnNhapMaKichHoat;
    public GameObject TextDangNhap;
    public TMP_Text textLogin;

    /// <summary>
    /// Unity serializes these public fields, and they stay null unless the Inspector or other code
    /// assigns them.
    /// </summary>
    public GameObject btnLogin;
    public GameObject btnPhone;
    public GameObject btnLoginThai;
    public GameObject btnTimHieuThemTH;
}
