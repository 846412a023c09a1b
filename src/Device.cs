/*
 * Represents one device row in a list. The delete button opens a yes/no confirmation, and the
 * second of its callbacks shows a waiting indicator and calls the delete-device API with the user
 * id, token and this row's deviceID. A successful reply destroys the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Device : MonoBehaviour
{
    public Text nameDevice;
    public Text deviceCurrent; 
    public string deviceID; 
    public GameObject PopupXoaThietBi;
    public GameObject ButtonDelete;
    public void OnClickDeleteDevice()
    {
        PopupManager.PopUpDialog("Xóa thiết bị" ,"Bạn có chắc chắn muốn xoá thiết bị này khỏi tài khoản?", "", "Không", "Có", PopupManager.DialogType.YesNoDialog, null, () => { }, () =>
        {
            WaitingCycle.WaitingForResponse(null);
            // The coroutine runs on this row, so the row must stay alive until
            // CallbackDeleteDevice hides the waiting indicator.
            StartCoroutine(APIRequest.instance.ApiDeleteDevice(HomeManager.userId,HomeManager.token, deviceID,CallbackDeleteDevice));
        }, null);
    }

    void CallbackDeleteDevice(bool callback, string message)
    {
        // On failure the row is kept and the server's message is shown.
        WaitingCycle.HideCycle();
        if (callback)
        {
            Destroy(this.gameObject);
        }
        else
        {
            PopupManager.PopUpDialog("Thông báo", message, "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () => { }, null, null);
        }

    }


}
