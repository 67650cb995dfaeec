/*
 * Draws one effect on the HUD. The icon and the background take the effect's UI sprite. The fill
 * image grows to a fraction of the widget's height, and its color shows whether the effect is
 * queued or active.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectIcon : MonoBehaviour
{
    [SerializeField] private Image icon;
    [SerializeField] private Image fill;
    [SerializeField] private Image background;
    [SerializeField] private Color queuedColor;
    [SerializeField] private Color activeColor;

    private Effect effect;
    private float percentage;
    private RectTransform rectTransform;
    private RectTransform fillRectTransform;

    private void Awake()
    {
        fillRectTransform = fill.GetComponent<RectTransform>();
        rectTransform = GetComponent<RectTransform>();
        // Starts blank, with icon and background hidden and no fill.
        SetEffect(null);
        SetPercentage(0);
    }

    public void SetEffect(Effect effect)
    {
        this.effect = effect;
        if (background != null) {
            background.enabled = effect != null;
            background.sprite = effect == null ? null : effect.UiIcon;
        }

        if (icon != null) {
            icon.enabled = effect != null;
            icon.sprite = effect == null ? null : effect.UiIcon;
        }
    }

    public void SetPercentage(float percentage)
    {
        this.percentage = percentage;
        // Changes only the fill height and keeps its width: with a widget 100 units high, 0.25
        // gives a fill 25 units high.
        if (fillRectTransform != null)
            fillRectTransform.sizeDelta = new Vector2(fillRectTransform.sizeDelta.x, rectTransform.sizeDelta.y * percentage);
    }

    public void SetIsQueued(bool isQueued)
    {
        if (fill != null)
            fill.color = isQueued ? queuedColor : activeColor;
    }
}
