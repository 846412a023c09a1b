/*
 * Forwards a click on a level-detail item to HomeManager, passing the item's sibling index.
 */
using TMPro;
using UnityEngine;

public class ItemLevel : MonoBehaviour
{
    public TMP_Text textTitle;
    public TMP_Text textContent;
    public void OnClickItemLevel()
    {
        HomeManager.instance.OnClickLessonInLevelDetail(this.gameObject.transform.GetSiblingIndex());
    }
}
