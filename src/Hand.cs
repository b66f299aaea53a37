/*
 * Holds a hand's cards and their scene objects, works out its possible totals through Card.Add,
 * lays the visual cards out in a row, and shows a wager label that the HandWager setter refreshes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class Hand : MonoBehaviour
{
    public TextMeshPro textObject;

    public List<Card> cards = new List<Card>();

    public List<GameObject> visualCards = new List<GameObject>();

    private int handWager;
    public TextMeshPro wagerText;

    public Hand()
    {

    }

    private void Start()
    {
        SetWagerText();
    }

    private void SetWagerText()
    {
        if(wagerText == null)
        {
            return;
        }
        wagerText.text = "" + HandWager;
        // The label's parent is hidden whenever the wager is 0 or less.
        wagerText.transform.parent.gameObject.SetActive(handWager > 0);
    }

    /// <summary>
    /// Face-down cards are skipped; totals start at {0} and after each card are deduplicated,
    /// sorted and cut to highestValue, except the smallest, which always stays. Ace, Ace, King with
    /// 21 gives {2, 12} then {12}; singleValue returns the largest left.
    /// </summary>
    public List<int> DetermineHandValue(bool singleValue, int highestValue)
    {
        List<int> possibleValues = new List<int>();

        possibleValues.Add(0);

        foreach (Card c in cards)
        {
            if (c.faceUp)
            {
                possibleValues = c.Add(possibleValues);
                possibleValues = possibleValues.Distinct().ToList();

                possibleValues.Sort();

                int valuesToRemove = 0;
                for(int i = 1; i < possibleValues.Count; i++)
                {
                    if (possibleValues[i] > highestValue)
                    {
                        valuesToRemove++;
                    }
                }

                for(int i = 1; i <= valuesToRemove; i++)
                {
                    possibleValues.RemoveAt(possibleValues.Count - 1);
                }
            }
        }

        if (singleValue)
        {
            return new List<int> { possibleValues[possibleValues.Count - 1] };
        }

        return possibleValues;
    }

    public void HandCardsToCorrectPosition()
    {
        for(int i = 0; i < visualCards.Count; i++)
        {
            Vector3 newPos = Vector3.zero;
            // Cards sit 0.5 apart centred on the hand, each 0.01 further toward negative z; three
            // cards go to x -0.5, 0 and 0.5.
            newPos += Vector3.right * i * (0.5f) - Vector3.right * (visualCards.Count - 1) * (0.5f /2f);
            newPos += Vector3.forward * i * (-0.01f);

            iTween.MoveTo(visualCards[i], iTween.Hash("position", newPos, "isLocal", true, "time", 0.75f));
        }
    }

    public void UpdateText(string s)
    {
        if(s == "0")
        {
            s = "";
        }

        textObject.text = "-" + s + "-";
    }

    public int HandWager
    {
        get { return handWager; }
        set { handWager = value; SetWagerText(); }
    }
}
