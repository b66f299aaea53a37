/*
 * Sound-effect names mapped to clips; SFXManager plays them by name.
 */
using UnityEngine;

[System.Serializable]
public class MusicLookupDict : SerializableDictionary<string, AudioClip>
{

}
