using UnityEngine;

/// <summary>
/// A close button's target on the start's prefab copies: it destroys the copy, as the app's own
/// closes do (RegisterPanelCtrl.ForceQuitPanel).
/// </summary>
public class ClosePanel : MonoBehaviour
{
    public void Close()
    {
        Destroy(gameObject);
    }
}
