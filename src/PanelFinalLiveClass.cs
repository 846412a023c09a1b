/*
 * Holds an inspector-assigned array of cup objects for other code.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelFinalLiveClass : MonoBehaviour
{
    [SerializeField] public GameObject[] listCupFinal;
}
