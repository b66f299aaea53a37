/*
 * Publishes itself as a static instance on Awake, then passes achievement names to
 * AchievementService.Unlock, starting with "Launch" at Start.
 */
using UnityEngine;

public class AchievementInterface : MonoBehaviour
{
    public static AchievementInterface instance;
    void Awake()
    {
        // Each Awake overwrites this field, so the component awakened last is the one other code
        // reaches.
        instance = this;
    }
    void Start()
    {
        ActivateAchievement("Launch");
    }
    public void ActivateAchievement(string achievementName)
    {
        AchievementService.Unlock(achievementName);
    }
}
