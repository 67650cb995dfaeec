/*
 * Exposes the Game scene's joystick and jump button through static members, backed by whichever
 * TouchInput last ran Awake; Show and Hide toggle its whole object.
 */
using UnityEngine;

/// <summary>
/// The on-screen controls of the Game scene.
/// </summary>
public class TouchInput : MonoBehaviour
{
    private static TouchInput instance;

    [SerializeField] private Joystick joystick;
    [SerializeField] private TouchButton jumpButton;

    public static TouchButton Jump => instance.jumpButton;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Throws if no TouchInput has woken yet.
    /// </summary>
    public static float GetHorizontal()
    {
        return instance.joystick.Horizontal;
    }

    public static void Show()
    {
        instance.gameObject.SetActive(true);
    }

    public static void Hide()
    {
        instance.gameObject.SetActive(false);
    }
}
