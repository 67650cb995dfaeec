/*
 * Network connection menu whose Awake and OnBackPressed only defer to SimpleMenu, the latter after
 * logging.
 */
using TMPro;
using UnityEngine;

public class NetworkConnectMenu : SimpleMenu<NetworkConnectMenu>
{
    [SerializeField]
    public TextMeshProUGUI statusTxt;
    [SerializeField]
    public GameObject connectionManagerPrefab;

    protected override void Awake()
    {
        base.Awake();
    }
    public override void OnBackPressed()
    {
        Debug.Log("ESC PRESSED");
        base.OnBackPressed();
    }
}
