/*
 * Inspector-editable map from a string key to an enemy's settings, such as its sprite, target
 * number, skills and death sound.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDict : SerializableDictionary<string, EnemyDefinition>
{

}

[System.Serializable]
public class EnemyDefinition
{
    public int startRank;
    public string name;
    public string skillDef;
    public Sprite sprite;
    public int targetNumber;
    public Shop.EnemySkills skills;
    public AudioClip deathScream;
    public string defeatAchievement;
}
