/*
 * Plays named sound effects as one-shot clips at this object's position through a shared instance,
 * and loads, saves and displays the effects volume.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SFXManager : MonoBehaviour
{
    public static SFXManager instance;

    public float sfxVolume = 0.5f;

    public MusicLookupDict musicDict;

    public TMP_Text sfxVolumeText;
    public Slider volumeSlider;

    public void PlaySFX(string name)
    {
        AudioSource.PlayClipAtPoint(musicDict[name], transform.position, sfxVolume);
    }

    public void PlayPlace()
    {
        // Integer Random.Range excludes 11, so one of "Place1" to "Place10" is picked; each must
        // be a key in musicDict.
        string placeSFX = "Place" + Random.Range(1, 11);
        AudioSource.PlayClipAtPoint(musicDict[placeSFX], transform.position, sfxVolume);
    }

    private void Awake()
    {
        instance = this;
        SetVolume(PlayerPrefs.GetFloat("SFXVolume", 0.5f));
    }

    public void SetVolume(float f)
    {
        sfxVolume = f;
        PlayerPrefs.SetFloat("SFXVolume", f);
        sfxVolumeText.text = "" + Mathf.RoundToInt(f * 100);
        volumeSlider.value = f;
    }
}
