/*
 * At start, asks HomeManager to load the image at urlImg onto this object, skipping an empty URL.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class Sticker1 : MonoBehaviour
{

    public string urlImg;
    // Start is called before the first frame update
    void Start()
    {
        if (urlImg != "")
        {
            HomeManager.instance.LoadImage(urlImg, this.gameObject);
        }
    }

    private void LoadImageSticker(string urlImg)
    {
        // urlImg is appended with no separator, so it must begin with one. If no file exists,
        // nothing changes.
        string pathNew = Application.persistentDataPath + urlImg;
        if (File.Exists(pathNew))
        {
            byte[] bytes = File.ReadAllBytes(pathNew);
            // The 1x1 size is only a placeholder; LoadImage resizes the texture to the decoded
            // image. A pivot of Vector2.zero puts the sprite's origin at its bottom-left.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(bytes);
            Sprite sp = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
            gameObject.GetComponent<Image>().sprite = sp;
            gameObject.GetComponent<Button>().enabled = true;
        }
    }
}
