/*
 * A card whose values multiply the running totals instead of adding to them: totals {5, 15} with
 * value 2 become {10, 30}, duplicates included as in Card.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultiplierCard : Card
{
    public MultiplierCard(List<int> values, string ident, Suit newSuit, bool up) : base(values, ident, newSuit, up)
    {

    }

    public override List<int> Add(List<int> possibleValues)
    {
        List<int> returnValues = new List<int>();
        for (int i = 0; i < possibleValues.Count; i++)
        {
            for (int j = 0; j < cardValues.Count; j++)
            {
                returnValues.Add(Mathf.CeilToInt(possibleValues[i] * cardValues[j]));
            }
        }

        return returnValues;
    }
}
