/*
 * Binds the HUD to the local player. It hides the victory text, then after one frame subscribes to
 * the score, death, victory and effect events. It shows the score, the active effect's icon, and
 * the game-over menu one second after death.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerUi : MonoBehaviour
{
    [SerializeField] private Text distanceText;
    [SerializeField] EffectIcon activeEffect;
    [SerializeField] TextMeshProUGUI victoryText;

    // Start is called before the first frame update
    void Start()
    {
        victoryText.gameObject.SetActive(false);
        StartCoroutine(LateStart());
    }

    private IEnumerator LateStart()
    {
        // Waits until the end of the first frame; Player.LocalInstance must be set by then.
        yield return new WaitForEndOfFrame();

        Player.LocalInstance.Score.TotalChanged.AddListener(PlayerScoreChanged);

        Player.LocalInstance.PlayerDied += () => StartCoroutine(ShowGameOverMenu());

        Player.LocalInstance.PlayerWon += () =>
        {
            victoryText.gameObject.SetActive(true);
        };

        Player.LocalInstance.ActiveEffectChanged += (effect, percentTimeRemaining, isQueued) =>
        {
            // The icon, fill and color are updated together from the same event.
            activeEffect.SetEffect(effect);
            activeEffect.SetPercentage(percentTimeRemaining);
            activeEffect.SetIsQueued(isQueued);
        };
    }

    private IEnumerator ShowGameOverMenu()
    {
        yield return new WaitForSeconds(1);

        SimpleMenu<GameOverMenu>.Show();
    }

    public void PlayerScoreChanged(int score)
    {
        // Shows the total score, not only the distance.
        distanceText.text = score.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
