using UnityEngine;

/// <summary>
/// A menu MenuManager stacks. Only the top one is active and gets back presses.
/// </summary>
public abstract class Menu : MonoBehaviour
{
    public GameObject defaultSelected;
    public GameObject lastSelected;
    public bool enableSelect;
    public bool enableAudio;

    public abstract void OnBackPressed();
}
