using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Slides two UI curtains together or apart.
/// </summary>
public class CurtainControl : MonoBehaviour
{
    public static CurtainControl instance;

    public RectTransform leftCurtain;
    public RectTransform rightCurtain;

    private bool curtainsOpen = true;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// A coroutine already running reads curtainsOpen every frame, so it turns to the new
    /// direction.
    /// </summary>
    public void ToggleCurtains(bool open, float time)
    {
        curtainsOpen = open;
        StartCoroutine(CurtainOpening(time));
    }

    public IEnumerator CurtainOpening(float time)
    {
        float currentTimer = 0;

        // On the last frame the timer can pass time. Mathf.Lerp clamps the value, so the curtains
        // stop at 0 or ±960.
        while (currentTimer <= time)
        {
            currentTimer += Time.deltaTime;

            float lerpVal;

            if (curtainsOpen)
            {
                lerpVal = currentTimer / time;
            }
            else
            {
                lerpVal = 1 - (currentTimer / time);
            }

            // lerpVal 1 means open, at -960 and 960; lerpVal 0 means closed, meeting at 0.
            leftCurtain.anchoredPosition = new Vector2(Mathf.Lerp(0, -960, lerpVal), 0);
            rightCurtain.anchoredPosition = new Vector2(Mathf.Lerp(0, 960, lerpVal), 0);

            yield return null;
        }
    }
}
