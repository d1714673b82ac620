/*
 * Holds the hotkeys display, which the inventory shows only on its first page.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InventoryDisplay : MonoBehaviour
{
    public GameObject hotkeysDisp;
}
