/*
 * Holds inspector-assigned texts, images, radio and highlight objects, and the packageId for one
 * package entry. It has no behaviour of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GoiCuoc : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text Price;
    public TMP_Text PriceForMonth;
    public TMP_Text GiamGia;
    public Image imgIcon;
    public Button btnGoiCuoc;
    public int packageId;
    public Image RadioUnCheck;
    public Image RadioCheck;
    public GameObject TietKiemNhat;
    public GameObject RadioButton;
    public GameObject VienXanh;
    public Sprite CheckPackage;


}
