/*
 * Shows the GameController's countdown as mm:ss and hides it once the timer goes negative. When
 * the time left reaches flashTime, it starts a flash that loops forever.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TimerDisplay : MonoBehaviour
{
    public float flashTime;
    public float flashRate;
    private Text timerText;
    private bool startFlash;

    void Awake()
    {
        timerText = GetComponent<Text>();
        startFlash = false;
    }

    void Update()
    {
        float gameTimer = SingletonBehavior<GameController>.Instance.GameTimer;
        if (gameTimer < 0.0f)
        {
            timerText.enabled = false;
            return;
        }
        // Minutes come from the rounded-up total, so 59.5 seconds shows 01:00 rather than 00:60;
        // 61.3 rounds up to 62, giving minutes 1 and seconds ceil(1.3) = 2.
        int minutes = Mathf.FloorToInt(Mathf.CeilToInt(gameTimer) / 60F);
        int seconds = Mathf.CeilToInt(gameTimer - minutes * 60);
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds);

        if ((startFlash == false) && (gameTimer <= flashTime))
        {
            startFlash = true;
            StartCoroutine(Flash());
        }
    }

    IEnumerator Flash()
    {
        while (true)
        {
            timerText.CrossFadeAlpha(0, flashRate, false);
            yield return new WaitForSeconds(flashRate + .1f);
            timerText.CrossFadeAlpha(1, flashRate, false);
            yield return new WaitForSeconds(flashRate + .1f);
        }
    }
}
