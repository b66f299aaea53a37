/*
 * Spins the object about its own Y axis at speed degrees per second.
 */
using UnityEngine;

public class Rotate : MonoBehaviour
{
    public float speed = 5f;

    private void Update()
    {
        transform.Rotate(0, speed * Time.deltaTime, 0);
    }
}
