/*
 * Holds inspector references to a player list, a count label and a name prefab, with no logic.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LobbyDisplay : MonoBehaviour
{

    [SerializeField] public GameObject playerList;
    [SerializeField] public TextMeshProUGUI playerCountTxt;
    [SerializeField] public TextMeshProUGUI playerNamePrefab;
}
