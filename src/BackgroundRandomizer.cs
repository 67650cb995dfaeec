using UnityEngine;

/// <summary>
/// Picks a random background sprite
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class BackgroundRandomizer : MonoBehaviour
{
    /// <summary>
    /// Possible backgrounds to choose from
    /// </summary>
    [SerializeField] private Sprite[] backgrounds;

    /// <summary>
    /// Called before the first frame
    /// </summary>
    private void Awake()
    {
        if (backgrounds.Length == 0) return;
        GetComponent<SpriteRenderer>().sprite = backgrounds[Random.Range(0, backgrounds.Length)];
    }
}
