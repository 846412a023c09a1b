/*
 * When enabled, chooses girl sprites if the stored "Gender" preference is "0" or missing, and boy
 * sprites otherwise. It assigns them by index to listCharacter, so both sprite arrays need at
 * least as many entries as listCharacter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerUnit : MonoBehaviour
{

    public Text Title;
    public GameObject StickerLesonPrefab;
    public GameObject StickerParent;
    public AudioClip AudioSticker;
    public GameObject[] listCharacter;
    public Sprite[] listBoy;
    public Sprite[] listGirl;
    void OnEnable()
    {
        if (PlayerPrefs.GetString("Gender", "0") == "0")
        {
            for (int i = 0; i < listCharacter.Length; ++i)
            {
                listCharacter[i].GetComponent<Image>().sprite = listGirl[i];
            }
        }
        else
        {
            for (int i = 0; i < listCharacter.Length; ++i)
            {
                listCharacter[i].GetComponent<Image>().sprite = listBoy[i];
            }
        }

    }
}
