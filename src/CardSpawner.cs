/*
 * Creates a card object at a position, sets its front material, turns it 180 degrees about Y and
 * copies the spawner's layer to it, its front and its back.
 */
using UnityEngine;

public class CardSpawner : MonoBehaviour
{
    public Object cardObject;
    public MatLookupDict matDict;

    public GameObject SpawnCard(Vector3 position, Card card)
    {
        GameObject returnCard = Instantiate(cardObject) as GameObject;
        returnCard.transform.position = position;

        CardRefs cardRefs = returnCard.GetComponent<CardRefs>();
        
        cardRefs.cardFront.GetComponent<MeshRenderer>().material = GetProperMaterial(card);

        returnCard.transform.rotation = Quaternion.Euler(0, 180, 0);

        returnCard.layer = gameObject.layer;
        cardRefs.cardFront.layer = gameObject.layer;
        cardRefs.cardBack.layer = gameObject.layer;

        return returnCard;
    }

    /// <summary>
    /// Keyed by identifier alone, so every suit of "Queen" shares one material; an identifier
    /// missing from matDict throws.
    /// </summary>
    public Material GetProperMaterial(Card card)
    {
        return matDict[card.identifier];
    }
}
