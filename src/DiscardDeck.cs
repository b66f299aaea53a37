/*
 * A Deck with unchanged behaviour whose constructor adds no cards.
 */
using UnityEngine;

public class DiscardDeck : Deck
{
    public DiscardDeck()
    {

    }
}
