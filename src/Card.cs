/*
 * A playing card with one or more point values, a suit and a face-up flag; Add folds its values
 * into a set of running totals, and Hand calls it for each face-up card.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Card
{
    public string identifier = "A";
    public bool faceUp = true;
    public List<int> cardValues;
    public Suit suit;

    public enum Suit
    {
        NULL,
        CROWNS,
        SWORDS,
        SCALES,
        SKULLS
    }

    public Card(List<int> values, string ident, Suit newSuit, bool up)
    {
        cardValues = values;
        identifier = ident;
        suit = newSuit;
        faceUp = up;
    }

    /// <summary>
    /// Pairs every total with every value, so duplicates can appear: {1, 11} plus an Ace gives {2,
    /// 12, 12, 22}.
    /// </summary>
    public virtual List<int> Add(List<int> possibleValues)
    {
        List<int> returnValues = new List<int>();
        for (int i = 0; i < possibleValues.Count; i++)
        {
            for(int j = 0; j < cardValues.Count; j++)
            {
                returnValues.Add(possibleValues[i] + cardValues[j]);
            }
        }

        return returnValues;
    }

    public override string ToString()
    {
        return identifier + " of " + suit;
    }
}
