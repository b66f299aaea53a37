/*
 * Builds three 52-card sets, 156 cards: for each suit from CROWNS to SKULLS, skipping NULL, cards
 * 2 to 10 at face value, Jack, Queen and King at 10, and an Ace worth 1 or 11, all face down.
 */
using UnityEngine;
using System.Collections.Generic;

public class StandardDeck : Deck
{
    public StandardDeck()
    {
        for(int l = 0; l < 3; l++)
        {
            for (int i = 1; i < 5; i++)
            {
                for (int j = 2; j < 11; j++)
                {
                    deck.Add(new Card(new List<int> { j }, j + "", (Card.Suit)i, false));
                }
                deck.Add(new Card(new List<int> { 10 }, "Jack", (Card.Suit)i, false));
                deck.Add(new Card(new List<int> { 10 }, "Queen", (Card.Suit)i, false));
                deck.Add(new Card(new List<int> { 10 }, "King", (Card.Suit)i, false));
                deck.Add(new Card(new List<int> {1, 11}, "Ace", (Card.Suit)i, false));
            }
        }
    }
}
