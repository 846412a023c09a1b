/*
 * Holds inspector references for a ranking panel; DestroyObject logs a message and then removes
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelXepHangLiveClass : MonoBehaviour
{

    public Sprite[] ListSpriteKhen;
    public GameObject[] ListSao;
    public Image ImgKhen;
    public GameObject step1, step2;
    public GameObject[] ListImgAvata;
    public Text[] listTextName;

    public void DestroyObject()
    {
        Debug.Log("Destroy panel ranking!!!");
        Destroy(gameObject);
    }
}
