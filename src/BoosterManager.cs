/*
 * Runs one countdown that drains two UI image fills from full to empty, one step per second.
 * startBoosterTimers picks the length from the booster type, stops any running countdown and
 * restarts the coroutine, so a second call resets the timer rather than adding a second one.
 * remainingTimeForBooster stays public so callers can check whether a booster is still running
 * (above zero).
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoosterManager : MonoBehaviour
{
    public Image timerFor60Seconds;
    public Image timerFor600Seconds;
    float initialTimerValue;
    [HideInInspector]
    public float remainingTimeForBooster;
    public static BoosterManager instance;
    void Awake()
    {
        instance = this;
    }
    public void startBoosterTimers(int boosterType)
    {
        Debug.Log(" $$$ startBoosterTimers : " + boosterType);
        StopCoroutine("CoForBooster");
        if (boosterType == 0)
        {
            initialTimerValue = 30;
            remainingTimeForBooster = 30;
        }
        else
        {
            // Any type other than 0 gets 120 seconds; type 0 gets 30.
            initialTimerValue = 30 * 4;
            remainingTimeForBooster = 30 * 4;
        }

        StartCoroutine("CoForBooster");
    }
    IEnumerator CoForBooster()
    {
        timerFor60Seconds.fillAmount = 1;
        timerFor600Seconds.fillAmount = 1;
        while (true)
        {
            yield return new WaitForSeconds(1f);
            remainingTimeForBooster = remainingTimeForBooster - 1;
            // With 120 seconds, after 30 ticks the fill is 90 / 120 = 0.75.
            timerFor60Seconds.fillAmount = remainingTimeForBooster / initialTimerValue;
            timerFor600Seconds.fillAmount = remainingTimeForBooster / initialTimerValue;
            if (remainingTimeForBooster <= 0)
            {
                break;
            }
        }
        // Pins the end state to exactly zero, whatever the last decrement left.
        remainingTimeForBooster = 0;
        timerFor60Seconds.fillAmount = 0;
        timerFor600Seconds.fillAmount = 0;
    }
}
