/*
 * Types out either the victory string or the game-over string one character at a time from Awake,
 * and clears the text on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameOverTextAnimation : MonoBehaviour
{
    [SerializeField] public string gameOverText;
    [SerializeField] public string victoryText;
    [SerializeField] public float textOutputDelay;

    public void Awake()
    {
        StartCoroutine(PrintText());
    }

    private IEnumerator PrintText()
    {
        // The choice is made once at start; with a delay of 0.05, ten characters take about half a
        // second.
        var text = Game.IsVictorious ? victoryText : gameOverText;
        var textbox = GetComponent<TextMeshProUGUI>();

        for (int i = 0; i < text.Length; i++)
        {
            // Appends to whatever text the box already holds.
            textbox.text += text[i];
            yield return new WaitForSeconds(textOutputDelay);
        }
    }

    public void OnDestroy()
    {
        GetComponent<TextMeshProUGUI>().text = "";
    }
}
