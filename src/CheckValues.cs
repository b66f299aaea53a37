/*
 * Writes the camera's orthographic size into a text label every frame, for example "5".
 */
using UnityEngine;
using TMPro;

public class CheckValues : MonoBehaviour
{
    public Camera cam;
    public TMP_Text text;

    private void Start()
    {
        
    }

    private void Update()
    {
        text.text = "" + cam.orthographicSize;
    }
}
