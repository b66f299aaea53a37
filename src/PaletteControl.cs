/*
 * Pushes three palette colours to global shader properties and the camera background each frame,
 * loads and saves the chosen palette name through PlayerPrefs, and sets the main camera's
 * orthographic size to fit the screen.
 */
using UnityEngine;
using TMPro;

public class PaletteControl : MonoBehaviour
{
    public Color darkColor;
    public Color splashColor;
    public Color lightColor;

    public TMP_Text paletteName;

    public PaletteLookupDict paletteDict;


    private void Start()
    {
        SetPalette(PlayerPrefs.GetString("Palette", "Splash of Red"));
    }

    void Update()
    {
        UpdatePalette();

        ManageResizing();
    }

    void UpdatePalette()
    {
        Shader.SetGlobalColor("_DarkColor", darkColor);
        Shader.SetGlobalColor("_SplashColor", splashColor);
        Shader.SetGlobalColor("_LightColor", lightColor);
        Camera.main.backgroundColor = darkColor;
    }

    public void SetPalette(string s)
    {
        // Unknown names change nothing and are not saved.
        if (!paletteDict.Contains(s)) {
            return;
        }
        PaletteDefinition palDef = paletteDict[s];
        darkColor = palDef.darkColor;
        splashColor = palDef.splashColor;
        lightColor = palDef.lightColor;
        paletteName.text = s;
        PlayerPrefs.SetString("Palette", s);
        UpdatePalette();
    }

    void ManageResizing()
    {
        int standardHeight = 5;
        float standardWidthRatio = 16.0f / 9.0f;
        float gameWidthRatio = Camera.main.aspect;
        
        // Screens narrower than 16:9 get a larger size so the visible width matches 16:9 at size
        // 5: at 4:3 the size becomes 5 × 1.333, about 6.67.
        if(gameWidthRatio < standardWidthRatio)
        {
            float extraHeight = standardWidthRatio / gameWidthRatio;
            Camera.main.orthographicSize = standardHeight * extraHeight;
            return;
        }

        Camera.main.orthographicSize = standardHeight;
    }
}
