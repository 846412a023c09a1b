/*
 * Plays this object's AudioSource each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
public class ImageContent : MonoBehaviour
{
    private void OnEnable()
    {
        gameObject.GetComponent<AudioSource>().Play();
    }
}
