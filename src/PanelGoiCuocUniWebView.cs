using UnityEngine;

/// <summary>
/// The web-view subscription panel. Its A/B variant differs only in the register button.
/// </summary>
public class PanelGoiCuocUniWebView : MonoBehaviour
{
    public GameObject btnRegister;
    public GameObject btnRegisterAB;

    public void SetABTest(bool isAB)
    {
        btnRegister.SetActive(!isAB);
        btnRegisterAB.SetActive(isAB);
    }
}
