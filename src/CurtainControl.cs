/*
 * Slides two curtain panels between meeting in the middle and 960 units out to each side;
 * ToggleCurtains sets the direction flag that the single running coroutine reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CurtainControl : MonoBehaviour
{
    public static CurtainControl instance;

    public RectTransform leftCurtain;
    public RectTransform rightCurtain;

    private bool curtainsOpen = true;

    private Coroutine curtainCoroutine;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A slide still running is stopped wherever it had got to, and the new one replaces it.
    /// </summary>
    public void ToggleCurtains(bool open, float time)
    {
        curtainsOpen = open;
        if(curtainCoroutine != null)
        {
            StopCoroutine(curtainCoroutine);
        }
        curtainCoroutine = StartCoroutine(CurtainOpening(time));
    }

    public IEnumerator CurtainOpening(float time)
    {
        float currentTimer = 0;

        // The last pass may overshoot time, but Mathf.Lerp clamps the value to the 0–1 range.
        while (currentTimer <= time)
        {
            currentTimer += Time.deltaTime;

            float lerpVal;

            // Opening runs 0 to 1 and closing 1 to 0, so a slide starts from the far end; halfway
            // through a 0.5-second opening the left curtain sits at -480.
            if (curtainsOpen)
            {
                lerpVal = currentTimer / time;
            }
            else
            {
                lerpVal = 1 - (currentTimer / time);
            }

            leftCurtain.anchoredPosition = new Vector2(Mathf.Lerp(0, -960, lerpVal), 0);
            rightCurtain.anchoredPosition = new Vector2(Mathf.Lerp(0, 960, lerpVal), 0);

            yield return null;
        }
    }
}
