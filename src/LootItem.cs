/*
 * Holds the icon and amount text labels of one loot entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LootItem : MonoBehaviour
{
    public TextMeshProUGUI icon;
    public TextMeshProUGUI amount;
}
