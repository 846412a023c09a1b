/*
 * Each frame, shows the countdown while it is above 1 and at most 600 seconds. Otherwise it hides
 * its parent and asks the controller to join live.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLiveClass : MonoBehaviour
{
    private LiveClassController liveClassController;
    void Start()
    {
        liveClassController = GetComponentInParent<LiveClassController>();
    }

    void Update()
    {
        if (LiveClassController.secondsCountDownLiveClass > 1f && LiveClassController.secondsCountDownLiveClass <= 600f)
        {
            gameObject.GetComponent<Text>().text = liveClassController.DisplayTime(LiveClassController.secondsCountDownLiveClass);
        }
        else
        {
            // Hiding the parent also deactivates this object, so Update stops after this single
            // call.
            transform.parent.gameObject.SetActive(false);
            liveClassController.OnClickLiveClass(false);
        }

    }


}
