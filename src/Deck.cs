/*
 * A card pile whose top is the end of the list: Shuffle mixes it and turns every card down, draws
 * remove cards and may turn them up, and GetRunningCount scores what remains.
 */
using System.Collections.Generic;
using UnityEngine;

public class Deck : MonoBehaviour
{
    public List<Card> deck = new List<Card>();

    public void Shuffle()
    {
        int n = deck.Count;

        while (n > 1)
        {
            n--;
            // Integer Random.Range excludes its upper bound, so r runs 0 to n, letting a card stay
            // where it is.
            int r = Random.Range(0, n + 1);
            Card val = deck[r];
            deck[r] = deck[n];
            deck[n] = val;
        }

        foreach(Card c in deck)
        {
            c.faceUp = false;
        }
    }

    public Card DrawCard(bool flipUp)
    {
        // An empty deck throws here; the draw also plays a placement sound through
        // SFXManager.instance.
        Card returnCard = deck[deck.Count - 1];
        deck.RemoveAt(deck.Count - 1);

        if(flipUp)
        {
            returnCard.faceUp = true;
        }

        SFXManager.instance.PlayPlace();

        return returnCard;
    }

    public Card DrawAtIndex(int index, bool flipUp)
    {
        Card returnCard = deck[index];
        deck.RemoveAt(index);

        if(flipUp)
        {
            returnCard.faceUp = true;
        }

        return returnCard;
    }

    public void AddCard(Card c)
    {
        deck.Add(c);
    }

    public int GetRunningCount()
    {
        int count = 0;
        foreach(Card c in deck)
        {
            // Only the first value counts, 1 for an Ace: Aces and tens add one, 2 to 6 subtract
            // one; Ace, 5, King gives 1.
            switch(c.cardValues[0])
            {
                case (1):
                    count++;
                    break;
                case (2):
                case (3):
                case (4):
                case (5):
                case (6):
                    count--;
                    break;
                case (10):
                    count++;
                    break;
            }
        }

        return count;
    }
}
