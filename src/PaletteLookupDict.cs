/*
 * Palette names mapped to their dark, splash and light colours, applied by PaletteControl.
 */
using UnityEngine;

[System.Serializable]
public class PaletteLookupDict : SerializableDictionary<string, PaletteDefinition>
{

}

[System.Serializable]
public class PaletteDefinition
{
    public Color darkColor;
    public Color splashColor;
    public Color lightColor;
}
