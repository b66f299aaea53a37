/*
 * Sells random skill cards for health, records which skills the player owns as bit flags, and
 * fills the panel that previews the next enemy. BuyCard charges a price that rises with each
 * purchase, spawns a card under the skill hand, picks a skill the player lacks by walking the
 * sixteen flag bits, labels the card and sets that bit in playerSkills. CheckSkill lets other code
 * query those bits. ResetSkills clears the flags, the purchase count and the spawned cards. Awake
 * stores the component in a static field, so other scripts reach it through Shop.instance.
 */
using UnityEngine;
using TMPro;

public class Shop : MonoBehaviour
{
    /// <summary>
    /// Each value is a distinct power of two, so several enemy skills can be held in one value.
    /// </summary>
    [System.Flags]
    public enum EnemySkills
    {
        SPLIT = 1,
        BLIND = 2,
        VILLAIN = 4,
        ANTE_VENOM = 8,
        RESHUFFLE = 16,
        TRUE_SPLIT = 32,
        TRUE_BLIND = 64,
        TRUE_VENOM = 128,
        TRUE_VILLAIN = 256
    }

    [System.Flags]
    public enum Skills
    {
        /// <summary>
        /// There are sixteen flags on bits 0 to 15, and BuyCard picks one by bit index, so index n
        /// maps to value 2^n: index 9 gives 512, WAGER_INCREASE.
        /// </summary>
        DOUBLE_DOWN_WHENEVER = 1,
        DOUBLES_DONT_STAY = 2,
        SPLIT_ANYTHING = 4,
        CARD_COUNT = 8,
        SURRENDER = 16,
        FIVE_CARD_CHARLIE = 32,
        RISK_TAKER = 64,
        BUST_PUSH = 128,
        ORACLE = 256,
        WAGER_INCREASE = 512,
        POSITIVE_COUNT = 1024,
        DEALER_HIT_PLUS = 2048,
        SECOND_CHANCE = 4096,
        ULTIMATE_SURVIVOR = 8192,
        HIT_TO_22 = 16384,
        HERO = 32768
    }

    public static Shop instance;
    public Skills playerSkills;
    public BlackJack blackjackReference;

    public Object skillcardPrefab;
    public SkillHand skillHand;
    /// <summary>
    /// Number of purchases so far, which also sets the price of the next card at 200 times this
    /// count: the first card is free, the second costs 200 and the third 400.
    /// </summary>
    int boughtSkills = 0; 

    /// <summary>
    /// When true, BuyCard's selection loop skips SECOND_CHANCE even if the player does not
    /// currently own it.
    /// </summary>
    [HideInInspector] public bool hadSecondChance;

    public TMP_Text playerHealth;
    public TMP_Text buyText;

    public SpriteRenderer nextEnemySprite;
    public TMP_Text nextEnemyName;
    public TMP_Text nextEnemyDescription;
    public TMP_Text cardDescription;

    private void Awake()
    {
        instance = this;
    }

    public void BuyCard()
    {
        // HP must be strictly above the price, so a purchase never leaves HP at zero or below.
        // With boughtSkills at 2 the price is 400: HP of 400 is refused, and HP of 401 is allowed
        // and leaves 1. Buying also stops at 16, one purchase per skill.
        if (blackjackReference.PlayerHP <= 200 * boughtSkills || boughtSkills >= 16)
        {
            return;
        }
        else
        {
            // The charge is taken before the count is incremented, so it uses the current price.
            blackjackReference.PlayerHP -= 200 * boughtSkills;

            boughtSkills++;

            GameObject card = Instantiate(skillcardPrefab, new Vector3(7f, 3.5f, 4f), Quaternion.identity) as GameObject;
            skillHand.visualCards.Add(card);
            card.transform.parent = skillHand.transform;
            // Only the parent's x scale is applied, which keeps the card's proportions when the
            // hand is scaled uniformly.
            card.transform.localScale = card.transform.localScale * skillHand.transform.localScale.x;

            CardRefs cardRefs = card.GetComponent<CardRefs>();

            // Runs after the card has been added to visualCards, so the new card is included in
            // the layout.
            skillHand.HandCardsToCorrectPosition();

            //Decide what skill to give to the player

            int skillSelect = Random.Range(0, 16);

            // Random.Range with int arguments excludes the upper bound, so skillSelect is 0 to 15.
            // firstSelect records the starting index so the search stops after one full lap.
            int firstSelect = skillSelect;

            // Converts the bit index to its flag value: index 4 gives 16, SURRENDER.
            int skillAmount = Mathf.RoundToInt(Mathf.Pow(2, skillSelect));

            // Steps upward through the indices and wraps from 15 to 0 until it finds a skill that
            // is not owned. For example, if indices 0 to 3 are owned and the search starts at 2,
            // it tries 3 and then settles on 4.
            while (playerSkills.HasFlag((Skills)skillAmount) || //If player has the skill get a different one
                (hadSecondChance && skillAmount == (int)Skills.SECOND_CHANCE)) //If you already had second chance once don't give it to you again
            {
                skillSelect += 1;

                if (skillSelect > 15)
                {
                    skillSelect = 0;
                }
                if (skillSelect == firstSelect)
                {
                    Debug.Log("Managed to fully wrap the skill list");
                    break;
                }

                skillAmount = Mathf.RoundToInt(Mathf.Pow(2, skillSelect));
            }

            // Sets the card's title and the shop's description text for the chosen skill. An
            // unmatched value only writes a log message.
            switch ((Skills)skillAmount)
            {
                case Skills.DOUBLE_DOWN_WHENEVER:
                    cardRefs.cardText.text = "Double Down Whenever";
                    cardDescription.text = "Double down with any hand size";
                    break;
                case Skills.DOUBLES_DONT_STAY:
                    cardRefs.cardText.text = "Doubles Don't Stay";
                    cardDescription.text = "Continue playing after doubling";
                    break;
                case Skills.SPLIT_ANYTHING:
                    cardRefs.cardText.text = "Split Anything";
                    cardDescription.text = "Split unlike cards";
                    break;
                case Skills.CARD_COUNT:
                    cardRefs.cardText.text = "Card Counter";
                    cardDescription.text = "Deck info automatically tracks the Running Count (RC)";
                    break;
                case Skills.SURRENDER:
                    cardRefs.cardText.text = "Surrender";
                    cardDescription.text = "Give up on a hand and get half your chips back";
                    break;
                case Skills.FIVE_CARD_CHARLIE:
                    cardRefs.cardText.text = "Five Card Charlie";
                    cardDescription.text = "Hands with 5+ cards beat anything";
                    break;
                case Skills.RISK_TAKER:
                    cardRefs.cardText.text = "Risk Taker";
                    cardDescription.text = "Can bet money you don't have";
                    break;
                case Skills.BUST_PUSH:
                    cardRefs.cardText.text = "Bust Push";
                    cardDescription.text = "If both players bust it counts as a push instead of a loss";
                    break;
                case Skills.ORACLE:
                    cardRefs.cardText.text = "Oracle";
                    cardDescription.text = "25% chance to see face down cards";
                    break;
                case Skills.POSITIVE_COUNT:
                    cardRefs.cardText.text = "Positive Count";
                    cardDescription.text = "Deck starts with a Running Count of +10";
                    break;
                case Skills.DEALER_HIT_PLUS:
                    cardRefs.cardText.text = "Dealer Target +1";
                    cardDescription.text = "Dealer's target is one higher";
                    break;
                case Skills.SECOND_CHANCE:
                    cardRefs.cardText.text = "Second Chance";
                    cardDescription.text = "If you would die, get 100 chips and lose this card";
                    break;
                case Skills.ULTIMATE_SURVIVOR:
                    cardRefs.cardText.text = "Ultimate Survivor";
                    cardDescription.text = "Get bonus cash at the end of a round";
                    break;
                case Skills.HIT_TO_22:
                    cardRefs.cardText.text = "Hit to 22";
                    cardDescription.text = "Bust out at 23, two Aces count as Blackjack";
                    break;
                case Skills.WAGER_INCREASE:
                    cardRefs.cardText.text = "Wager Increase";
                    cardDescription.text = "Can wager up to twice as high";
                    break;
                case Skills.HERO:
                    cardRefs.cardText.text = "Hero";
                    cardDescription.text = "25% chance to draw the perfect card";
                    break;
                default:
                    Debug.Log("Somehow hit the default in player skills " + skillAmount);
                    break;
            }

            // The OR sets the new bit and leaves the bits of earlier skills as they are.
            playerSkills = playerSkills | (Skills)skillAmount;

            // boughtSkills has already been incremented, so this shows the next price: after the
            // first purchase it reads 200.
            buyText.text = "Buy Skill\n" + (200 * boughtSkills);
        }
    }

    /// <summary>
    /// Returns the shop to a fresh state and leaves hadSecondChance unchanged. The cards are
    /// destroyed from the end of the list back to the start, then the list is cleared.
    /// </summary>
    public void ResetSkills()
    {
        playerSkills = 0;
        boughtSkills = 0;

        for(int i = skillHand.visualCards.Count - 1; i >= 0; i--)
        {
            Destroy(skillHand.visualCards[i].gameObject);
        }

        skillHand.visualCards.Clear();

        buyText.text = "Buy Skill\n0";
    }

    /// <summary>
    /// HasFlag is true only when every bit in skill is set. A mask that combines several skills
    /// therefore needs all of them.
    /// </summary>
    public bool CheckSkill(Skills skill)
    {
        return playerSkills.HasFlag(skill);
    }

    /// <summary>
    /// Fills the preview panel from the enemy definition and clears the skill description left over
    /// from earlier purchases.
    /// </summary>
    public void SetupShop(EnemyDefinition enemyDefinition)
    {
        nextEnemySprite.sprite = enemyDefinition.sprite;
        nextEnemyName.text = enemyDefinition.name;
        nextEnemyDescription.text = enemyDefinition.skillDef;

        cardDescription.text = "";
    }

    //When the player clicks the next round button
    public void NextRound()
    {
        // Loads the scene named "Game" through the shared SceneControl instance.
        SceneControl.instance.SwapScene("Game");
    }
}
