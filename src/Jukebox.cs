/*
 * Background-music player reached through a shared instance: it starts a random track from 0 to 8,
 * moves to the next number whenever playback stops, wrapping 8 to 0, and scales each track by the
 * saved BGM volume and the track's own standard volume.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Jukebox : MonoBehaviour
{
    public static Jukebox instance;

    public SongLookupDict songDict;

    private AudioSource audioSource;

    /// <summary>
    /// SetVolume reads this track's standardVolume, so PlaySong must run before SetVolume, as it
    /// does in Start.
    /// </summary>
    private SongData currentSong;

    private float bgmVolume = 0.5f;

    public TMP_Text bgmVolumeText;

    [HideInInspector]
    public int songNumber = 0;

    public Slider volumeSlider;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        songNumber = Random.Range(0, 9);
        PlaySong(PickSpecificSong(songNumber));
        SetVolume(PlayerPrefs.GetFloat("BGMVolume", 0.5f));
    }

    public void PlaySong(string name)
    {
        currentSong = SongLookup(name);
        audioSource.clip = currentSong.song;
        audioSource.time = currentSong.startPoint;
        // For example, BGM volume 0.5 and standard volume 0.5 give 0.25.
        audioSource.volume = bgmVolume * currentSong.standardVolume;
        audioSource.Play();
    }

    private SongData SongLookup(string name)
    {
        // An unknown name throws, so every name PickSpecificSong returns must be a key in
        // songDict.
        return songDict[name];
    }

    public void SetVolume(float volume)
    {
        bgmVolume = volume;
        PlayerPrefs.SetFloat("BGMVolume", volume);
        // Shown as a whole percent, 0.5 as "50"; the value is also saved to PlayerPrefs and pushed
        // to the slider.
        bgmVolumeText.text = "" + Mathf.RoundToInt(bgmVolume * 100);
        audioSource.volume = bgmVolume * currentSong.standardVolume;
        volumeSlider.value = volume;
    }

    private void Update()
    {
        if(audioSource == null)
        {
            return;
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            // Stopping counts as the track ending, so the next track starts in this same frame.
            audioSource.Stop();
        }

        if(!audioSource.isPlaying)
        {
            songNumber++;
            if(songNumber > 8)
            {
                songNumber = 0;
            }

            PlaySong(PickSpecificSong(songNumber));
        }
    }

    public string PickSpecificSong(int songNum)
    {
        string song = "";
        switch (songNum)
        {
            case (-1):
                song = "Triumph";
                break;

            case (0):
            default:
                song = "BloodRing";
                break;

            case (1):
                song = "Flowers";
                break;

            case (2):
                song = "Helping";
                break;

            case (3):
                song = "Person";
                break;

            case (4):
                song = "Nameless";
                break;

            case (5):
                song = "Dawn";
                break;

            case (6):
                song = "Fallen";
                break;

            case (7):
                song = "Garden";
                break;

            case (8):
                song = "WitchHunt";
                break;
        }

        return song;
    }
}
