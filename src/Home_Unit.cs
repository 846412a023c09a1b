/*
 * On Start, swaps mCarImage's sprite for mMidAutumnCar when HomeManager's theme event is
 * "mid_autumn" and both references are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Home_Unit : MonoBehaviour
{
    public Text Name;
    public Text Des;
    public string idUnit;
    public Image[] Car;
    public bool isCar;
    public Image mCarImage;
    public Sprite mMidAutumnCar;

    public void Start()
    {
        var themeEvent = HomeManager.GetThemeEvent();
        if (!string.IsNullOrEmpty(themeEvent) && themeEvent == "mid_autumn" && mCarImage != null && mMidAutumnCar != null)
        {
            mCarImage.sprite = mMidAutumnCar;
        }
    }
}
