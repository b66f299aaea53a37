/*
 * Holds a card object's front, back and text parts; touching any trigger destroys the whole card.
 */
using UnityEngine;
using TMPro;

public class CardRefs : MonoBehaviour
{
    public GameObject cardFront;
    public GameObject cardBack;
    public TMP_Text cardText;

    public void OnTriggerEnter(Collider other)
    {
        Destroy(gameObject);
    }
}
