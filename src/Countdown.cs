/*
 * Shows a countdown by switching the image to the sprite at the index of the remaining seconds and
 * pulsing it, then plays a finish animation and hides after a delay. Callers call Activate, feed
 * times to UpdateTime, then call FinishTimer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Countdown : MonoBehaviour
{
    [SerializeField] private float timerHideDelay = 1;

    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Image image;

    [Header("Test")]
    [SerializeField] private int testTime;
    [SerializeField] private bool runTest;

    public event System.Action TimerComplete = delegate { };

    private Animator imageAnimator;
    private int currentTime;
    private bool isStarted;

    private void Awake()
    {
        // Starts hidden; Activate must be called to show it.
        gameObject.SetActive(false);
        imageAnimator = image.GetComponent<Animator>();

        if(runTest) {
            Activate();
            StartCoroutine(RunTest(testTime));
        }
    }

    IEnumerator RunTest(int timer)
    {
        // With testTime 3, shows 3, 2, 1 and 0 a second apart, then finishes.
        while(timer >= 0) {
            UpdateTime(timer--);
            yield return new WaitForSeconds(1);
        }
        FinishTimer();
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        isStarted = true;
    }

    public void UpdateTime(int newTime)
    {
        // Times without a sprite and repeats are ignored; since currentTime starts at 0, a first
        // call with 0 is ignored too.
        if (newTime < 0 || newTime >= sprites.Length || currentTime == newTime) return;

        currentTime = newTime;
        image.sprite = sprites[newTime];
        image.SetNativeSize();

        // Zero shows its sprite without a pulse.
        if (newTime > 0) imageAnimator.SetTrigger("Pulse");
    }

    public void FinishTimer()
    {
        imageAnimator.SetTrigger("Finish");
        StartCoroutine(HideTimerInTime());
    }

    IEnumerator HideTimerInTime()
    {
        yield return new WaitForSeconds(timerHideDelay);
        gameObject.SetActive(false);
    }

    private void Update()
    {
    }
}
