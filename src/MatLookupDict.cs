/*
 * Card identifier to front-face material, read by CardSpawner.
 */
using UnityEngine;

[System.Serializable]
public class MatLookupDict : SerializableDictionary<string, Material>
{

}
