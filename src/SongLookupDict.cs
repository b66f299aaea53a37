/*
 * Song names mapped to a clip, start time and 0–1 volume scale, for Jukebox.
 */
using UnityEngine;

[System.Serializable]
public class SongLookupDict : SerializableDictionary<string, SongData>
{

}

[System.Serializable]
public class SongData
{
    public AudioClip song;
    public float startPoint;
    public float loopStartPoint;
    [Range(0f, 1f)]
    public float standardVolume = 0.5f;
}
