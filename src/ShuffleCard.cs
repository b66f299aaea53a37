/*
 * A Card subtype that keeps every base behaviour, including Add, unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShuffleCard : Card
{
    public ShuffleCard(List<int> values, string ident, Suit newSuit, bool up) : base(values, ident, newSuit, up)
    {

    }
}
