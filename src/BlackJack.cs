/*
 * Runs a blackjack duel where hit points are both health and stake, against one enemy per round.
 * StartNewGame resets the round's deck, wagers and enemy, then NewSet clears old hands, reshuffles
 * when flagged, waits for InputWager and deals. Button handlers act on playerHands[currentHand];
 * Stay on hand 0 starts DealerTurn, which may split the dealer, draws to the target and hands off
 * to ResolveGame. ResolveGame settles HP and then starts another NewSet, loads the shop or ends
 * the run. Nested coroutines signal completion by nulling currentCoroutine, and gameEnd blocks the
 * buttons from the dealer's turn until the next deal ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;
using System.Linq;

///<summary>
///A super basic representation of BlackJack. The main function of
///this class is to initialize the game and set up the visuals and
///deck before initializing a singular round and linking all
///buttons.
///</summary>
public class BlackJack : MonoBehaviour
{
    //Public references
    public Object cardPrefab;
    public Object handPrefab;
    public Object dealerHandPrefab;
    public TMP_Text deckInfo;

    //Main round/deck object references
    private List<Hand> playerHands = new List<Hand>();
    /// <summary>
    /// Dealer hands, one per set unless DealerSplit adds a second; dealerCurrentHand indexes this
    /// list. In playerHands, a split inserts the new hand right after the one being played.
    /// </summary>
    private List<Hand> dealerHands = new List<Hand>();
    private StandardDeck deck = new StandardDeck();
    /// <summary>
    /// Cards leave play here through ClearHands and go back into deck only when NewSet reshuffles.
    /// </summary>
    private DiscardDeck discardPile = new DiscardDeck();

    //Internal references

    public int round;
    /// <summary>
    /// Sets played in the current round. StartNewGame resets it to 0 and each NewSet raises it
    /// first, so ANTE_VENOM adds a charge on sets 3, 6, 9 and so on.
    /// </summary>
    private int currentSet;
    private int playerHP = 250;
    public TMP_Text playerHealthText;
    public TMP_Text wagerText;
    public Slider wagerSlider;
    /// <summary>
    /// Set by InputWager and polled by NewSet, which clears it again once the wager is taken.
    /// </summary>
    private bool wagerInputed = false;
    /// <summary>
    /// Stake in HP for a set's first hand; WageSlider recomputes it from the slider position.
    /// </summary>
    private int initialWager = 5;
    /// <summary>
    /// Bust threshold for player hands: 22 with HIT_TO_22, otherwise 21. Dealer hands always use
    /// 21.
    /// </summary>
    private int playerHighest = 21;




    public GameObject selectionRoot;
    public GameObject doubleRoot;
    public GameObject splitRoot;
    public GameObject surrenderRoot;
    public CardSpawner cardSpawner;

    /// <summary>
    /// Used as a completion flag rather than a handle: ClearHands and DealerSplit set it to null
    /// when they end, and the coroutine that started them waits for that. Since one field is
    /// shared, only one such wait can be in flight at a time.
    /// </summary>
    private UnityEngine.Coroutine currentCoroutine;

    /// <summary>
    /// True from the start of DealerTurn until the end of the next NewSet. While it is set, Hit,
    /// Double, Split, Stay and Surrender do nothing, and DrawToHand skips the enemy's blind
    /// effects.
    /// </summary>
    private bool gameEnd = false;

    /// <summary>
    /// True while NewSet is clearing and dealing a set.
    /// </summary>
    [HideInInspector]
    public bool resetting = false;

    [HideInInspector]
    public bool canContinue = false;

    [HideInInspector]
    public bool inShop = false;

    private int currentHand = 0;
    private int dealerCurrentHand = 0;

    /// <summary>
    /// Bonus added to the base 0.05 hero chance when the player owns HERO; see GetHero.
    /// </summary>
    private float heroChance = 0.25f;

    /// <summary>
    /// Each charge raises both wager bounds in WageSlider by one wager step. StartNewGame sets it
    /// back to 0.
    /// </summary>
    private int venomCharges = 0;
    public TMP_Text venomChargeCounter;

    //Enemy references

    public TMP_Text dealerTargetText;
    public TMP_Text dealerHealthText;
    public SpriteRenderer dealerSprite;

    [SerializeField]
    public EnemyDict enemyDict;
    public EnemyDefinition currentEnemy;

    /// <summary>
    /// When true, the next NewSet returns the discard pile to the deck and reshuffles. Drawing a
    /// shuffle card or finding the deck empty sets it.
    /// </summary>
    private bool shuffle = true;

    //Dealer references
    private int dealerHP = 250;
    /// <summary>
    /// Base dealer stand value from the enemy. Read it through DealerTarget, which adds one with
    /// DEALER_HIT_PLUS.
    /// </summary>
    private int dealerTarget = 17;

    private Shop.EnemySkills dealerSkills;

    /// <summary>
    /// Enemy keys ordered by randomized rank. StartNewGame looks up encounterOrder[round], so it
    /// needs an entry for every round before the run ends at 14.
    /// </summary>
    [HideInInspector]
    public List<KeyValuePair<int, string>> encounterOrder;

    void Start()
    {
        
    }
    
    //Initialized at the start of each round. Sets up deck and visuals.
    public void StartNewGame()
    {
        // Prepares one round (one enemy) and begins its first set. Only round 0 resets player HP,
        // the shop's second chance and skills, and builds a fresh encounter order; later rounds
        // keep the player's HP. Dealer HP and the wager step scale with round + 1, so round 2
        // gives the dealer 750 HP and a 15 HP wager step.
        canContinue = true;
        inShop = false;

        dealerSprite.enabled = true;
        
        if (round == 0)
        {
            PlayerHP = 250;
            Shop.instance.hadSecondChance = false;
            Shop.instance.ResetSkills();
            SetEncounterOrder();
        }
        
        int roundIndicator = round + 1; //So that the HP, wages, and items aren't 0 for the first round

        DealerHP = 250 * roundIndicator;

        currentEnemy = enemyDict[encounterOrder[round].Value];

        dealerSprite.sprite = currentEnemy.sprite;
        DealerTarget = currentEnemy.targetNumber;

        dealerSkills = currentEnemy.skills;

        deck = new StandardDeck();
        deck.Shuffle();

        // POSITIVE_COUNT strips up to ten low cards, those whose first value is 2 to 6. The scan
        // runs from the end so RemoveAt never shifts an index the loop has yet to visit.
        if(Shop.instance.CheckSkill(Shop.Skills.POSITIVE_COUNT))
        {
            int cardsToRemove = 10;
            for(int j = deck.deck.Count - 1; j > -1 && cardsToRemove > 0; j--)
            {
                int firstValue = deck.deck[j].cardValues[0];
                if(firstValue > 1 && firstValue < 7)
                {
                    deck.deck.RemoveAt(j);
                    cardsToRemove--;
                }
            }
        }

        discardPile = new DiscardDeck();

        currentCoroutine = null;

        initialWager = 5 * roundIndicator;

        VenomCharges = 0;
        
        currentSet = 0;

        playerHighest = Shop.instance.CheckSkill(Shop.Skills.HIT_TO_22) ? 22 : 21;

        wagerSlider.maxValue = Shop.instance.CheckSkill(Shop.Skills.WAGER_INCREASE) ? 40 : 20;

        // Resetting the slider and calling WageSlider directly recomputes initialWager and its
        // label with this round's wager step and the now-zero venom charges.
        wagerSlider.value = 1;
        WageSlider(1);
        wagerInputed = false;
        gameEnd = false;
        shuffle = true;
        
        currentHand = 0;
        dealerCurrentHand = 0;

        selectionRoot.SetActive(false);

        //Destroys any remaining cards/hands from the last set at the very beginning.
        for(int j = playerHands.Count-1; j > -1; j--)
        {
            for(int i = playerHands[j].visualCards.Count-1; i > -1; i--)
            {
                Destroy(playerHands[j].visualCards[i]);
            }
            playerHands[j].visualCards.Clear();
            Destroy(playerHands[j].gameObject);
        }
        // Both lists are emptied here, so the first NewSet's ClearHands calls find nothing to
        // discard. The old cards never reach discardPile, which was replaced above.
        playerHands.Clear();


        for(int j = dealerHands.Count-1; j > -1; j--)
        {
            for(int i = dealerHands[j].visualCards.Count-1; i > -1; i--)
            {
                Destroy(dealerHands[j].visualCards[i]);
            }
            dealerHands[j].visualCards.Clear();
            Destroy(dealerHands[j].gameObject);
        }
        dealerHands.Clear();

        StartCoroutine(NewSet());
    }

    /// <summary>
    /// Plays the setup of one set as a coroutine: clear the previous hands, create fresh ones,
    /// reshuffle if flagged, wait for a wager, then deal two cards to each player hand and each
    /// dealer hand. resetting stays true for the whole span. It ends with the buttons shown, and
    /// nothing further happens until the player presses one.
    /// </summary>
    public IEnumerator NewSet()
    {
        resetting = true;

        currentSet += 1;

        // TRUE_VENOM adds a charge every set, ANTE_VENOM only when currentSet is a multiple of
        // three. Charges accumulate across the round's sets.
        if(currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_VENOM) || (currentEnemy.skills.HasFlag(Shop.EnemySkills.ANTE_VENOM) && currentSet % 3 == 0))
        {
            VenomCharges += 1;
        }

        // Player hands are cleared before dealer hands. Each clear is waited for by polling
        // currentCoroutine, which ClearHands sets to null after its last card has been animated
        // away.
        currentCoroutine = StartCoroutine(ClearHands(playerHands));
        while(currentCoroutine != null)
        {
            yield return null;
        }
        
        // New hands start at y -3.5, the raised height SetCurrentHand gives the active hand.
        GameObject PTemp = Instantiate(handPrefab, new Vector3(0, -3.5f, 5), Quaternion.identity) as GameObject;
        playerHands.Add(PTemp.GetComponent<Hand>());
        // The hand and all its children go on this object's layer.
        SetLayerRecursively(PTemp, gameObject.layer);

        currentCoroutine = StartCoroutine(ClearHands(dealerHands));
        while(currentCoroutine != null)
        {
            yield return null;
        }

        GameObject DTemp = Instantiate(dealerHandPrefab, new Vector3(4, 1, 5), Quaternion.identity) as GameObject;
        dealerHands.Add(DTemp.GetComponent<Hand>());
        SetLayerRecursively(DTemp, gameObject.layer);

        if (shuffle)
        {
            // Discarded cards rejoin the deck before the shuffle. A shuffle card then goes in at
            // index 25 to 35, because Random.Range's int upper bound is exclusive, so the deck
            // must hold at least 35 cards here for Insert to succeed. Drawing that card later sets
            // shuffle again.
            MoveDeck(discardPile, deck);
            //Shuffle the deck
            deck.Shuffle();
            //Add a shuffle card 30 +/- 5 cards in
            deck.deck.Insert(30 + Random.Range(-5, 6), new ShuffleCard(new List<int> { -22}, "Shuffle", Card.Suit.NULL, true));
            shuffle = false;
        }


        UpdateDeckInfo();

        //Initial wager betting
        wagerSlider.transform.parent.gameObject.SetActive(true);
        // Recomputes the wager with the charges gained this set before the slider is shown.
        WageSlider(wagerSlider.value);
        while(!wagerInputed)
        {
            yield return null;
        }
        wagerSlider.transform.parent.gameObject.SetActive(false);
        wagerInputed = false;

        // The stake leaves the player's HP now. ResolveGame pays it back, with any gain, through
        // winnings.
        PlayerHP -= initialWager;
        playerHands[0].HandWager = initialWager;

        // Each player hand gets one card with no hero chance, then one with it. Each dealer hand
        // gets a face-up card, then a face-down one that may be a villain pick. Passing numCards
        // as 1 and then 2 lets BLACKJACK show only after the second card.
        foreach(Hand h in playerHands)
        {
            DrawToHand(h, deck, true, playerHighest, 0);
            h.UpdateText(HandValueToString(h.DetermineHandValue(false, playerHighest), playerHighest, 1, false, true));
            yield return new WaitForSeconds(0.25f);
            DrawToHand(h, deck, true, playerHighest, GetHero());
            h.UpdateText(HandValueToString(h.DetermineHandValue(false, playerHighest), playerHighest, 2, false, true));
            yield return new WaitForSeconds(0.4f);
        }
        foreach(Hand h in dealerHands)
        {
            DrawToHand(h, deck, true, 21, 0);
            h.UpdateText(HandValueToString(h.DetermineHandValue(true, 21), 21, 1, false, false));
            yield return new WaitForSeconds(0.25f);
            DrawToHand(h, deck, false, 21, GetDealerVillain());
            h.UpdateText(HandValueToString(h.DetermineHandValue(true, 21), 21, 2, false, false));
            yield return new WaitForSeconds(0.4f);
        }

        // SetCurrentHand(0, true) raises the first hand and refreshes which action buttons apply
        // to it.
        currentHand = 0;
        dealerCurrentHand = 0;

        SetCurrentHand(0, true);
        SetCurrentHand(0, false);

        selectionRoot.SetActive(true);
        SetSelectorVisibility();

        gameEnd = false;
        resetting = false;
    }
    /// <summary>
    /// Given an array of added values, return the correct string text
    /// based on the values of the cards. This is mostly used to replace
    /// 21 with BLACKJACK and greater numbers with BUST.
    /// Parameters:
    /// List<int> handValue - The players hand represented as its own list,
    /// as an output of DetermineHandValue in Deck.cs.
    /// int highestValue - The maximum number that cannot be busted.
    /// int numCards - The number of cards in the hand.
    /// bool charlie - To return CHARLIE for a hand that has not busted.
    /// bool player - To determine if the player is receiving the string.
    /// </summary>
    private string HandValueToString(List<int> handValue, int highestValue, int numCards, bool charlie, bool player)
    {
        // Only the first entry is tested for BUST, and BUST takes precedence over CHARLIE.
        // Otherwise the entries are joined with slashes, so {7, 17} gives "7/17". For the player,
        // any entry equal to highestValue or 21 with numCards 2 returns BLACKJACK at once. Dealer
        // hands never get that label.
        string returnVal = "";
        if(handValue[0] > highestValue)
        {
            return "BUST";
        }
        else if(charlie)
        {
            return "CHARLIE";
        }
        for(int i = 0; i < handValue.Count; i++)
        {
            returnVal += handValue[i];
            if(i < handValue.Count-1)
            {
                returnVal += "/";
            }
            if(player)
            {
                if(handValue[i] == highestValue || handValue[i] == 21)
                {
                    if(numCards == 2)
                    {
                        return "BLACKJACK";
                    }
                }
            }
        }
        return returnVal;
    }

    /// <summary>
    /// Moves one card from the deck field into h and spawns its visual. Returns false if no card
    /// could be dealt: either the deck was empty, which flags a shuffle for the next set, or only
    /// shuffle cards remained. hero is the chance, from 0 to 1, of a targeted pick. faceUp may
    /// still be flipped by the enemy's blind skills or the player's ORACLE.
    /// </summary>
    private bool DrawToHand(Hand h, Deck d, bool faceUp, int highestValue, float hero)
    {
        if(deck.deck.Count < 1)
        {
            shuffle = true;
            Debug.LogError("Deck bottomed out");
            return false;
        }

        bool isHero = Random.Range(0.0f, 1.0f) < hero;

        Card nextCard = deck.DrawCard(faceUp);

        // A hero draw puts the drawn card back on top, then takes the first card from index
        // 1 onward that fills the gap to highestValue; with none, index 0 is drawn. Example: 21
        // minus a highest total of 14 looks for a 7.
        if(isHero)
        {
            deck.deck.Add(nextCard);

            // A card matches if any one of its listed values equals the gap.
            int mostDesirable = highestValue - h.DetermineHandValue(true, highestValue)[0];

            Card currMostDesirable = deck.deck[0];
            int index = 0;
            
            for(int i = 1; i < deck.deck.Count; i++)
            {
                if (deck.deck[i].cardValues.Contains(mostDesirable))
                {
                    currMostDesirable = deck.deck[i];
                    index = i;
                    break;
                }
            }
            nextCard = deck.DrawAtIndex(index, faceUp);
        }

        // A shuffle card is never dealt. It flags a reshuffle, flies across the table to the
        // discard position and is replaced by the next card. It goes to neither the hand nor the
        // discard pile, so each reshuffle in NewSet inserts a fresh one.
        while(nextCard is ShuffleCard)
        {
            shuffle = true;
            GameObject shuffleCard = cardSpawner.SpawnCard(new Vector3(7, 3.5f, 5), nextCard);
            shuffleCard.transform.localScale = Vector3.one * 3f;
            shuffleCard.transform.rotation = Quaternion.identity;
            iTween.MoveTo(shuffleCard, iTween.Hash("path", new Vector3[]{ new Vector3(7, 3.5f, 5), new Vector3(0, 0, 5), new Vector3(0, 0, 5), new Vector3(-8, 4, 5)}, "time", 5.0f));
            if (deck.deck.Count > 0)
            {
                nextCard = deck.DrawCard(faceUp);
            }
            else
            {
                return false;
            }
        }

        // Data and visual are appended together so cards and visualCards stay index-aligned; Split
        // and DealerSplit move index 1 of both lists.
        h.cards.Add(nextCard);
        GameObject newCard = cardSpawner.SpawnCard(new Vector3(7, 3.5f, 5), nextCard);
        h.visualCards.Add(newCard);

        newCard.transform.parent = h.transform;
        newCard.transform.localScale = Vector3.one * 3.5f;
        h.HandCardsToCorrectPosition();

        // Blind effects only hit face-up draws while gameEnd is false, so dealer draws in
        // DealerTurn are never hidden. With both BLIND and TRUE_BLIND, the 25% roll comes first
        // and the 50% roll happens only when it fails, hiding 62.5% of cards in all.
        if(faceUp)
        {
            if (!gameEnd)
            {
                if(currentEnemy.skills.HasFlag(Shop.EnemySkills.BLIND) || currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_BLIND))
                {
                    if(currentEnemy.skills.HasFlag(Shop.EnemySkills.BLIND) && Random.Range(0,4) == 0)//25% chance
                    {
                        faceUp = false;
                        nextCard.faceUp = false;
                    }
                    else if(currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_BLIND) && Random.Range(0,2) == 0)//50% chance
                    {
                        faceUp = false;
                        nextCard.faceUp = false;
                    }
                }
            }
        }
        if(!faceUp)
        {
            // ORACLE gives every face-down card, the dealer's hole card included, a 25% chance to
            // be turned up at once.
            if(Shop.instance.CheckSkill(Shop.Skills.ORACLE) && Random.Range(0,4) == 0)
            {
                faceUp = true;
                nextCard.faceUp = true;
            }
        }

        // Face-down cards keep their spawn rotation until DealerTurn turns them.
        if(faceUp)
        {
            iTween.RotateTo(newCard, Vector3.zero, 0.75f);
        }
        return true;
    }

    /// <summary>
    /// Empties every hand in handList, last hand and last card first. Card data goes to
    /// discardPile. Each visual is unparented and flown to the discard corner, 0.2 seconds apart,
    /// before its hand object is destroyed. Unparenting keeps the card visuals alive when the hand
    /// goes. The list ends empty, and currentCoroutine is set to null last to tell the waiting
    /// NewSet it is done.
    /// </summary>
    private IEnumerator ClearHands(List<Hand> handList)
    {
        for(int i = handList.Count-1; i > -1; i--)
        {
            for(int j = handList[i].cards.Count-1; j > -1; j--)
            {
                discardPile.AddCard(handList[i].cards[j]);
                handList[i].cards.RemoveAt(j);
            }
            for(int j = handList[i].visualCards.Count-1; j > -1; j--)
            {
                GameObject temp = handList[i].visualCards[j];
                iTween.MoveTo(temp, new Vector3(-8, 4, 5), 0.4f);
                iTween.RotateTo(temp, new Vector3(0, 180, 0), 0.3f);
                handList[i].visualCards.RemoveAt(j);
                temp.transform.SetParent(null);
                temp.transform.localScale = Vector3.one * 3.5f;
                SFXManager.instance.PlayPlace();
                yield return new WaitForSeconds(0.2f);
            }
            Destroy(handList[i].gameObject);
            handList.RemoveAt(i);
        }
        
        currentCoroutine = null;
    }

    /// <summary>
    /// Switches the active hand for the player or the dealer. A player switch lowers the old active
    /// hand to y -5 and raises the new one to -3.5. A dealer switch only changes dealerCurrentHand.
    /// currHand must be a valid index in the chosen list. Button visibility is refreshed either
    /// way, from the player's active hand.
    /// </summary>
    private void SetCurrentHand(int currHand, bool player)
    {
        List<Hand> hands = player ? playerHands : dealerHands;
        Hand h = hands[player ? currentHand : dealerCurrentHand];
        if(player)
        {
            iTween.MoveTo(h.gameObject, new Vector3(h.transform.position.x, -5f, 5), 0.3f);
        }
        if(player)
        {
            currentHand = currHand;
        }
        else
        {
            dealerCurrentHand = currHand;
        }
        h = hands[player ? currentHand : dealerCurrentHand];
        if(player)
        {
            iTween.MoveTo(h.gameObject, new Vector3(h.transform.position.x, -3.5f, 5), 0.3f);
        }
        SetSelectorVisibility();
    }

    /// <summary>
    /// Empties fromDeck into toDeck from the back, so RemoveAt never shifts an unvisited index.
    /// This reverses the order, which NewSet's shuffle afterwards makes irrelevant.
    /// </summary>
    private void MoveDeck(Deck fromDeck, Deck toDeck)
    {
        for(int i = fromDeck.deck.Count-1; i > -1; i--)
        {
            toDeck.AddCard(fromDeck.deck[i]);
            fromDeck.deck.RemoveAt(i);
        }
    }

    //Functions called by buttons below

    public void Double()
    {
        // Doubling is refused after the first two cards unless the player has
        // DOUBLE_DOWN_WHENEVER. It is also refused when HP is below the hand's wager unless the
        // player has RISK_TAKER, so with RISK_TAKER HP may go to zero or below. The extra stake
        // equals the current wager: a 10 wager costs 10 more HP and becomes 20.
        bool tooManyCards = !Shop.instance.CheckSkill(Shop.Skills.DOUBLE_DOWN_WHENEVER) && playerHands[currentHand].cards.Count > 2;
        bool notEnoughCash = !Shop.instance.CheckSkill(Shop.Skills.RISK_TAKER) && PlayerHP < playerHands[currentHand].HandWager;
        if(gameEnd || tooManyCards || notEnoughCash)
        {
            return;
        }
        PlayerHP -= playerHands[currentHand].HandWager;
        playerHands[currentHand].HandWager *= 2;
        DrawToHand(playerHands[currentHand], deck, true, playerHighest, GetHero());
        playerHands[currentHand].UpdateText(HandValueToString(playerHands[currentHand].DetermineHandValue(false, playerHighest), playerHighest, playerHands[currentHand].cards.Count, playerHands[currentHand].cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));
        // The hand stands after a double unless DOUBLES_DONT_STAY is held. It also stands once its
        // first value reaches playerHighest or more, so hitting 21 ends it just as a bust does.
        bool stayAfterDouble = !Shop.instance.CheckSkill(Shop.Skills.DOUBLES_DONT_STAY);
        bool bust = playerHands[currentHand].DetermineHandValue(false, playerHighest)[0] >= playerHighest;
        SetSelectorVisibility();
        if(stayAfterDouble || bust)
        {
            Stay();
        }
    }

    /// <summary>
    /// Splits the active two-card hand when its cards have equal value lists, or always with
    /// SPLIT_ANYTHING, and only while fewer than three hands exist, so at most three hands can be
    /// in play. The new hand is inserted right after the active one and takes its second card. It
    /// also takes the same wager, paid from HP. Both hands then get one new card.
    /// </summary>
    public void Split()
    {
        bool notEnoughCash = !Shop.instance.CheckSkill(Shop.Skills.RISK_TAKER) && PlayerHP < playerHands[currentHand].HandWager;
        bool wrongLength = playerHands[currentHand].cards.Count != 2;
        bool wrongValue = !Shop.instance.CheckSkill(Shop.Skills.SPLIT_ANYTHING) && !DetermineSameValue(playerHands[currentHand].cards[0].cardValues, playerHands[currentHand].cards[1].cardValues);
        if(gameEnd || playerHands.Count > 2 || notEnoughCash || wrongLength || wrongValue)
        {
            return;
        }
        GameObject temp = Instantiate(handPrefab) as GameObject;
        SetLayerRecursively(temp, gameObject.layer);


        // The first split puts the new hand on the right at x 4; a second split puts it on the
        // left at x -4.
        if(playerHands.Count == 1)
        {
            temp.transform.position = new Vector3(4, -5, 5);
        }
        else
        {
            temp.transform.position = new Vector3(-4, -5, 5);
        }
        Hand handTemp = temp.GetComponent<Hand>();
        playerHands.Insert(currentHand + 1, handTemp);

        //Move the 2nd card to the next hand
        handTemp.cards.Add(playerHands[currentHand].cards[1]);
        // The card's data and visual move together and the visual is re-parented, keeping both
        // hands index-aligned.
        handTemp.visualCards.Add(playerHands[currentHand].visualCards[1]);
        playerHands[currentHand].visualCards[1].transform.SetParent(handTemp.transform);
        playerHands[currentHand].visualCards[1].transform.localScale = Vector3.one * 3.5f;
        playerHands[currentHand].cards.RemoveAt(1);
        playerHands[currentHand].visualCards.RemoveAt(1);

        DrawToHand(playerHands[currentHand], deck, true, playerHighest, GetHero());
        DrawToHand(handTemp, deck, true, playerHighest, GetHero());

        handTemp.HandWager = playerHands[currentHand].HandWager;
        PlayerHP -= handTemp.HandWager;

        playerHands[currentHand].UpdateText(HandValueToString(playerHands[currentHand].DetermineHandValue(false, playerHighest), playerHighest, playerHands[currentHand].cards.Count, playerHands[currentHand].cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));

        // Play moves to the new hand. Stay later steps back down the list toward hand 0, whose
        // Stay starts the dealer's turn.
        SetCurrentHand(currentHand + 1, true);
        playerHands[currentHand].UpdateText(HandValueToString(playerHands[currentHand].DetermineHandValue(false, playerHighest), playerHighest, playerHands[currentHand].cards.Count, playerHands[currentHand].cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));
        SetSelectorVisibility();
    }

    /// <summary>
    /// True only when both lists have the same length and the same entries in the same order. So
    /// two cards listed as {10} match, but {1, 11} and {10} do not.
    /// </summary>
    private bool DetermineSameValue(List<int> a, List<int> b)
    {
        if(a.Count != b.Count)
        {
            return false;
        }
        for(int i = 0; i < a.Count; i++)
        {
            if(a[i] != b[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Draws to the active hand and stands automatically once its first value reaches
    /// playerHighest, which includes hitting 21 exactly.
    /// </summary>
    public void Hit()
    {
        if(gameEnd)
        {
            return;
        }
        DrawToHand(playerHands[currentHand], deck, true, playerHighest, GetHero());
        playerHands[currentHand].UpdateText(HandValueToString(playerHands[currentHand].DetermineHandValue(false, playerHighest), playerHighest, playerHands[currentHand].cards.Count, playerHands[currentHand].cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));
        SetSelectorVisibility();
        if(playerHands[currentHand].DetermineHandValue(false, playerHighest)[0] >= playerHighest)
        {
            Stay();
        }
    }

    /// <summary>
    /// Ends the active hand. Hands are finished from the highest index down, so hand 0 is always
    /// last and only its Stay starts DealerTurn. DealerTurn sets gameEnd before its first yield, so
    /// a second press cannot start it twice.
    /// </summary>
    public void Stay()
    {
        if(!gameEnd)
        {
            playerHands[currentHand].UpdateText(HandValueToString(playerHands[currentHand].DetermineHandValue(true, playerHighest), playerHighest, playerHands[currentHand].cards.Count, playerHands[currentHand].cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));
            if(currentHand == 0)
            {
                iTween.ScaleTo(playerHands[currentHand].gameObject, Vector3.one, 0.3f);
                StartCoroutine(DealerTurn());
            }
            else
            {
                SetCurrentHand(currentHand - 1, true);
            }
        }
    }

    public void Surrender()
    {
        if(!gameEnd && Shop.instance.CheckSkill(Shop.Skills.SURRENDER))
        {
            // HandWager / 2 is integer division, so the refund rounds down. A 15 wager returns 7
            // HP and adds the other 8 to the dealer's HP. Zeroing the wager makes the hand settle
            // for nothing in ResolveGame before Stay moves on.
            int refund = Mathf.RoundToInt(playerHands[currentHand].HandWager / 2);
            PlayerHP += refund;
            DealerHP += playerHands[currentHand].HandWager - refund;
            playerHands[currentHand].HandWager = 0;
            Stay();
        }
    }

    /// <summary>
    /// Turns every card face up and lets the dealer split if its skills allow. It then draws each
    /// dealer hand up to DealerTarget before starting ResolveGame. It only starts from Stay on hand
    /// 0, so currentHand is 0 throughout.
    /// </summary>
    private IEnumerator DealerTurn()
    {
        gameEnd = true;
        selectionRoot.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        foreach (Hand h in playerHands)
        {
            foreach (Card c in h.cards)
            {
                c.faceUp = true;
                h.UpdateText(HandValueToString(h.DetermineHandValue(true, playerHighest), playerHighest, h.cards.Count, h.cards.Count > 4 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE), true));
            }
            // The flip tween runs only while this object's own rotation is identity.
            foreach (GameObject g in h.visualCards)
            {
                if(transform.rotation == Quaternion.identity)
                {
                    iTween.RotateTo(g, Vector3.zero, 0.75f);
                    SFXManager.instance.PlayPlace();
                }
            }
        }
        foreach (Hand h in dealerHands)
        {
            foreach (Card c in h.cards)
            {
                c.faceUp = true;
                h.UpdateText(HandValueToString(h.DetermineHandValue(true, 21), 21, h.cards.Count, false, false));
            }
            foreach (GameObject g in h.visualCards)
            {
                if (transform.rotation == Quaternion.identity)
                {
                    iTween.RotateTo(g, Vector3.zero, 0.75f);
                    SFXManager.instance.PlayPlace();
                }
            }
        }
        yield return new WaitForSeconds(0.3f);

        // Without BUST_PUSH and with every player hand busted, the dealer draws nothing.
        bool skipDealerDraw = !Shop.instance.CheckSkill(Shop.Skills.BUST_PUSH);
        foreach(Hand h in playerHands)
        {
            // Any player hand whose first value is within playerHighest cancels the skip.
            if(h.DetermineHandValue(false, playerHighest)[0] <= playerHighest)
            {
                skipDealerDraw = false;
            }
        }

        //Dealer draws extra cards
        if(currentEnemy.skills.HasFlag(Shop.EnemySkills.SPLIT) || currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_SPLIT))
        {
            // dealerHands[currentHand] is the dealer's first hand here, since currentHand is 0.
            // SPLIT splits a pair of equal cards. TRUE_SPLIT splits any two cards, but only on a
            // first value from 12 up to one below DealerTarget, which is 12 to 16 for a target of
            // 17. With both flags set, the SPLIT clause lets any two cards split.
            bool canSplit = dealerHands[currentHand].cards[0].cardValues.SequenceEqual(dealerHands[currentHand].cards[1].cardValues) || currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_SPLIT);
            int currValue = dealerHands[currentHand].DetermineHandValue(false, 21)[0];
            if(dealerHands.Count == 1 && canSplit && (currentEnemy.skills.HasFlag(Shop.EnemySkills.SPLIT) || (currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_SPLIT) && currValue < DealerTarget && currValue > 11)))
            {
                // DealerSplit charges the player again and adds the second hand; it signals
                // completion by nulling currentCoroutine.
                currentCoroutine = StartCoroutine(DealerSplit());
                while(currentCoroutine != null)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(0.5f);
            }
        }

        List<int> currentValues = dealerHands[dealerCurrentHand].DetermineHandValue(false, 21);
        bool handsLeft = true;
        while(handsLeft)
        {
            // The stand test uses the last entry of the value list. A failed draw ends this hand's
            // loop, so an empty deck cannot stall the turn.
            while (currentValues[currentValues.Count-1] < DealerTarget && !skipDealerDraw)
            {
                bool drawn = DrawToHand(dealerHands[dealerCurrentHand], deck, true, 21, GetDealerVillain());
                yield return new WaitForSeconds(0.3f);
                currentValues = dealerHands[dealerCurrentHand].DetermineHandValue(false, 21);
                dealerHands[dealerCurrentHand].UpdateText(HandValueToString(dealerHands[dealerCurrentHand].DetermineHandValue(false, 21), 21, dealerHands[dealerCurrentHand].cards.Count, false, false));
                yield return new WaitForSeconds(0.4f);
                if(!drawn)
                {
                    Debug.LogError("Draw failed");
                    break;
                }
            }
            dealerHands[dealerCurrentHand].UpdateText(HandValueToString(dealerHands[dealerCurrentHand].DetermineHandValue(true, 21), 21, dealerHands[dealerCurrentHand].cards.Count, false, false));
            // After the first dealer hand, a split moves play on to the second; otherwise the turn
            // is over.
            if(dealerCurrentHand == 0 && dealerHands.Count > 1)
            {
                SetCurrentHand(dealerCurrentHand + 1, false);
                currentValues = dealerHands[dealerCurrentHand].DetermineHandValue(false, 21);
            }
            else
            {
                handsLeft = false;
            }
        }

        StartCoroutine(ResolveGame());
    }

    /// <summary>
    /// Settles every player hand against every dealer hand, so after a dealer split each player
    /// stake is counted twice, matching the extra charge in DealerSplit. winnings goes to the
    /// player, while losses is added to the dealer, so a negative value damages the dealer. After
    /// settling, it checks player death, then dealer death, and otherwise starts the next set.
    /// </summary>
    private IEnumerator ResolveGame()
    {
        yield return new WaitForSeconds(0.3f);

        // Get all dealer hand values
        List<int> dealerValues = new List<int>();
        foreach(Hand h in dealerHands)
        {
            dealerValues.Add(h.DetermineHandValue(true, 21)[0]);
        }
        // Get all player hand values
        List<int> playerValues = new List<int>();
        foreach(Hand h in playerHands)
        {
            playerValues.Add(h.DetermineHandValue(true, playerHighest)[0]);
        }

        //Determine win/loss
        int winnings = 0;
        int losses = 0;

        // refund is the total staked across all pairings: two player hands of 10 against two
        // dealer hands give 40. It bounds the payout below.
        int refund = 0;
        foreach(Hand h in playerHands)
        {
            refund += h.HandWager * dealerHands.Count;
        }
        for(int j = 0; j < dealerValues.Count; j++)
        {
            for(int i = 0; i < playerValues.Count; i++)
            {
                bool dealerBust = dealerValues[j] > 21;
                bool playerBust = playerValues[i] > playerHighest;
                bool dealerBlackjack = dealerValues[j] == 21 && dealerHands[j].cards.Count == 2;
                bool playerBlackjack = (playerValues[i] == 21 || (playerHighest == 22 && playerValues[i] == 22)) && playerHands[i].cards.Count == 2;
                bool playerCharlie = playerValues[i] <= 21 && Shop.instance.CheckSkill(Shop.Skills.FIVE_CARD_CHARLIE) && !(playerHands[i].cards.Count < 5);
                int handWager = playerHands[i].HandWager;

                // Payouts per pairing for a 10 wager: a blackjack pays 25 and costs the dealer 15,
                // a charlie pays 20 and costs 10, a loss pays 0 and heals the dealer 10, a push
                // pays the stake back, and a win pays 20 and costs 10. The blackjack half is
                // integer division, so a 15 wager pays 37 and costs 22. A busted player loses even
                // when the dealer busts, unless BUST_PUSH makes it a push.
                if(playerBlackjack && (!dealerBlackjack || playerCharlie))
                {
                    winnings += handWager + handWager + Mathf.RoundToInt(handWager / 2);
                    losses += -handWager - Mathf.RoundToInt(handWager / 2);
                }
                else if(playerCharlie)
                {
                    winnings += handWager * 2;
                    losses += -handWager;
                }
                else if((playerBust && (!Shop.instance.CheckSkill(Shop.Skills.BUST_PUSH) || !dealerBust)) || (!dealerBust && dealerValues[j] > playerValues[i]))
                {
                    losses += handWager;
                }
                else if(dealerValues[j] == playerValues[i] || playerBust && dealerBust && Shop.instance.CheckSkill(Shop.Skills.BUST_PUSH))
                {
                    winnings += handWager;
                    losses += 0;
                }
                else
                {
                    winnings += handWager * 2;
                    losses += -handWager;
                }
            }
        }

        // The player's gain is capped at the dealer's HP before this set's damage plus the stakes.
        // With the dealer at 5 HP and a won 10 wager, winnings of 20 become 15.
        PlayerHP += Mathf.Min(winnings, DealerHP + refund);
        DealerHP += losses;

        // Chips only fly when the dealer lost HP, and only when the payout exceeds the stakes are
        // there 10 of them.
        if(losses < 0)
        {
            Vector3 chip1Src = dealerSprite.transform.position;
            chip1Src.z = 5.1f;
            Vector3 chip2Src = playerHealthText.transform.position;
            chip2Src.z = 5.1f;

            StartCoroutine(ChipBurst.instance.Burst(chip1Src, chip2Src, winnings > refund ? 10 : 0));
        }


        //Check death
        if(PlayerHP <= 0)
        {
            // SECOND_CHANCE revives the player to 100 HP times round + 1, once per run, since
            // hadSecondChance is only cleared at round 0. Otherwise the run ends and the menu
            // scene loads.
            if(Shop.instance.CheckSkill(Shop.Skills.SECOND_CHANCE) && !Shop.instance.hadSecondChance)
            {
                PlayerHP = 100 * (round + 1);
                Shop.instance.hadSecondChance = true;
            }
            else
            {
                canContinue = false;
                Jukebox.instance.songNumber = -1;
                Jukebox.instance.PlaySong("Triumph");
                yield return new WaitForSeconds(1);
                SceneControl.instance.SwapScene("Menu");
                yield break;
            }
        }

        if(DealerHP <= 0)
        {
            // A dealer at 0 HP or below is defeated: it screams, the sprite flickers, then round
            // advances.
            yield return new WaitForSeconds(0.6f);
            AudioSource.PlayClipAtPoint(currentEnemy.deathScream, Camera.main.transform.position, SFXManager.instance.sfxVolume);

            dealerSprite.enabled = false;
            yield return new WaitForSeconds(0.1f);
            dealerSprite.enabled = true;
            yield return new WaitForSeconds(0.1f);
            dealerSprite.enabled = false;
            yield return new WaitForSeconds(0.1f);
            dealerSprite.enabled = true;
            yield return new WaitForSeconds(0.1f);
            dealerSprite.enabled = false;

            yield return new WaitForSeconds(0.5f);

            round += 1;
            ChipBurst.instance.DisableAllChips();

            if(Shop.instance.CheckSkill(Shop.Skills.ULTIMATE_SURVIVOR))
            {
                // ULTIMATE_SURVIVOR heals by 50 times the new round, so beating the first enemy
                // gives 50.
                PlayerHP += 50 * round;
            }

            AchievementInterface.instance.ActivateAchievement(currentEnemy.defeatAchievement);
            
            // The fourteenth win ends the run. Any earlier win loads the shop scene with inShop
            // set.
            if(round == 14)
            {
                Jukebox.instance.songNumber = -1;
                Jukebox.instance.PlaySong("Triumph");
                canContinue = false;
                SceneControl.instance.SwapScene("End");
                yield break;
            }

            inShop = true;
            SceneControl.instance.SwapScene("Shop");
            yield break;
        }

        // With both sides alive, the round continues with another set; HP, venom charges and the
        // deck carry over.
        yield return new WaitForSeconds(0.2f);

        StartCoroutine(NewSet());
    }

    /// <summary>
    /// Splits the dealer's first hand in two. The player is charged the sum of all current player
    /// wagers once more, since ResolveGame will settle each player hand against both dealer hands;
    /// wagers of 10 and 20 cost another 30 HP. The new hand takes the second card and sits at x -4.
    /// Each hand then draws one card with the dealer's villain chance.
    /// </summary>
    private IEnumerator DealerSplit()
    {
        if(dealerHands.Count > 1)
        {
            yield break;
        }

        int combined = 0;

        foreach(Hand d in playerHands)
        {
            combined += d.HandWager;
        }

        PlayerHP -= combined;

        GameObject temp = Instantiate(dealerHandPrefab) as GameObject;
        SetLayerRecursively(temp, gameObject.layer);
        temp.transform.position = new Vector3(-4, 1, 5);
        Hand handTemp = temp.GetComponent<Hand>();
        dealerHands.Insert(currentHand + 1, handTemp);
        
        //Move the 2nd card to the next hand
        handTemp.cards.Add(dealerHands[currentHand].cards[1]);
        handTemp.visualCards.Add(dealerHands[currentHand].visualCards[1]);
        dealerHands[currentHand].visualCards[1].transform.SetParent(handTemp.transform);
        dealerHands[currentHand].visualCards[1].transform.localScale = Vector3.one * 3.5f;
        dealerHands[currentHand].cards.RemoveAt(1);
        dealerHands[currentHand].visualCards.RemoveAt(1);
        
        foreach(Hand h in dealerHands)
        {
            h.HandCardsToCorrectPosition();
        }

        yield return new WaitForSeconds(0.6f);

        DrawToHand(dealerHands[currentHand], deck, true, 21, GetDealerVillain());
        yield return new WaitForSeconds(0.3f);
        DrawToHand(handTemp, deck, true, 21, GetDealerVillain());
        yield return new WaitForSeconds(0.3f);
        foreach(Hand h in dealerHands)
        {
            h.UpdateText(HandValueToString(h.DetermineHandValue(false, 21), 21, h.cards.Count, false, false));
        }

        // Lets the waiting DealerTurn continue.
        currentCoroutine = null;
    }

    /// <summary>
    /// Chance of a targeted player draw: 0.05, or 0.30 with HERO, that is the field heroChance plus
    /// 0.05. The local heroChance shadows the field, hence this.heroChance.
    /// </summary>
    private float GetHero()
    {
        float heroChance = 0.05f;
        if(Shop.instance.playerSkills.HasFlag(Shop.Skills.HERO))
        {
            heroChance = this.heroChance + 0.05f;
        }
        return heroChance;
    }

    /// <summary>
    /// Chance of a targeted dealer draw: 1/3 with VILLAIN and 1 with TRUE_VILLAIN, which wins when
    /// both are set; otherwise 0. Dealer picks aim at 21.
    /// </summary>
    private float GetDealerVillain()
    {
        float villainChance = 0f;
        if(currentEnemy.skills.HasFlag(Shop.EnemySkills.VILLAIN))
        {
            villainChance = 1f / 3;
        }
        if(currentEnemy.skills.HasFlag(Shop.EnemySkills.TRUE_VILLAIN))
        {
            villainChance = 1;
        }
        return villainChance;
    }

    /// <summary>
    /// Turns a slider step into an HP stake: the step count times 5 × (round + 1), plus one step
    /// per venom charge. The result is clamped between one step and wagerMax steps, each with the
    /// venom extra added, and neither bound may exceed playerHP. For round 1 with two charges (step
    /// 10, venom 20), slider 3 gives 50. With 40 HP the bounds become 30 and 40, so the stake is
    /// 40. The float is truncated.
    /// </summary>
    public void WageSlider(float wager)
    {
        int wagerStep = 5 * (round + 1); //So that the HP, wages, and items aren't 0 for the first round
        int venomWager = wagerStep * venomCharges;
        int wagerMax = Shop.instance.CheckSkill(Shop.Skills.WAGER_INCREASE) ? 40 : 20;
        int newWager = Mathf.Clamp((int)wager * wagerStep + venomWager, Mathf.Min(wagerStep + venomWager, playerHP), Mathf.Min(wagerMax * wagerStep + venomWager, playerHP));
        initialWager = newWager;
        wagerText.text = initialWager + "";
    }

    /// <summary>
    /// Releases NewSet's wait; the stake used is whatever initialWager holds at that moment.
    /// </summary>
    public void InputWager()
    {
        wagerInputed = true;
        SFXManager.instance.PlaySFX("ChipBet");
    }

    /// <summary>
    /// Sets the layer of go and every descendant, inactive ones included because
    /// GetComponentsInChildren is passed true.
    /// </summary>
    private void SetLayerRecursively(GameObject go, int layer)
    {
        if (go == null) return;
        go.layer = layer;

        foreach(Transform t in go.GetComponentsInChildren<Transform>(true))
        {
            if (t != null && t != go.transform)
            {
                SetLayerRecursively(t.gameObject, layer);
            }
        }
    }

    /// <summary>
    /// Within this class it is refreshed only in NewSet, so the figures show the deck as it stood
    /// before the deal. The running count appears only with CARD_COUNT.
    /// </summary>
    public void UpdateDeckInfo()
    {
        string ret = "Cards Left: " + (deck.deck.Count - 1);
        if(Shop.instance.CheckSkill(Shop.Skills.CARD_COUNT))
        {
            ret += "\nRunning Count: " + deck.GetRunningCount();
        }
        deckInfo.text = ret;
    }

    //Updates visibility of buttons
    private void SetSelectorVisibility()
    {
        // Mirrors the card, cash and hand-count guards in Double and Split, so a button shows only
        // when those checks would pass; keep both places in step. It reads the active hand's first
        // two cards, so that hand must hold at least two.
        bool tooManyCards = !Shop.instance.CheckSkill(Shop.Skills.DOUBLE_DOWN_WHENEVER) && playerHands[currentHand].cards.Count > 2;
        bool notEnoughCash = !Shop.instance.CheckSkill(Shop.Skills.RISK_TAKER) && PlayerHP < playerHands[currentHand].HandWager;
        doubleRoot.SetActive(!(tooManyCards || notEnoughCash));
        bool wrongLength = playerHands[currentHand].cards.Count != 2;
        bool wrongValue = !Shop.instance.CheckSkill(Shop.Skills.SPLIT_ANYTHING) && !DetermineSameValue(playerHands[currentHand].cards[0].cardValues, playerHands[currentHand].cards[1].cardValues);
        splitRoot.SetActive(!(playerHands.Count > 2 || wrongLength || wrongValue || notEnoughCash));
        surrenderRoot.SetActive(Shop.instance.CheckSkill(Shop.Skills.SURRENDER));
    }

    /// <summary>
    /// Setting it updates both the table's and the shop's health labels. No bounds are enforced, so
    /// it can go negative.
    /// </summary>
    public int PlayerHP
    {
        get{return playerHP;}
        set
        {
            playerHP = value;
            playerHealthText.text = "" + playerHP;
            Shop.instance.playerHealth.text = "" + playerHP;
        }
    }

    private int DealerHP
    {
        get{return dealerHP;}
        set
        {
            dealerHP = value;
            dealerHealthText.text = "HP: " + dealerHP;
        }
    }

    /// <summary>
    /// The getter adds one with DEALER_HIT_PLUS, so a base of 17 reads and displays as 18. The
    /// setter stores the base.
    /// </summary>
    private int DealerTarget
    {
        get
        {
            if(Shop.instance.CheckSkill(Shop.Skills.DEALER_HIT_PLUS))
            {
                return dealerTarget + 1;
            }
            return dealerTarget;
        }
        set
        {
            dealerTarget = value;
            dealerTargetText.text = DealerTarget + "";
        }
    }

    /// <summary>
    /// The label shows the extra stake the charges add, 5 × (round + 1) per charge, which matches
    /// venomWager in WageSlider. Its panel is shown only while a charge exists.
    /// </summary>
    private int VenomCharges
    {
        get
        {
            return venomCharges;
        }
        set
        {
            venomCharges = value;
            venomChargeCounter.text = "" + venomCharges * 5 * (round + 1);
            if(venomCharges > 0)
            {
                venomChargeCounter.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                venomChargeCounter.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Gives each enemy a rank of its startRank plus 0 to 3 and sorts ascending. Enemies whose
    /// start ranks are within three of each other may swap places; start ranks 2 and 4 can come out
    /// as 5 and 4. Equal ranks keep no defined order.
    /// </summary>
    private void SetEncounterOrder()
    {
        List<KeyValuePair<string, EnemyDefinition>> unsorted = enemyDict.ToList();
        encounterOrder = new List<KeyValuePair<int, string>>();
        for(int i = 0; i < unsorted.Count; i++)
        {
            encounterOrder.Add(new KeyValuePair<int, string>(unsorted[i].Value.startRank + Random.Range(0,4), unsorted[i].Key));
        }
        encounterOrder.Sort((x, y) => x.Key.CompareTo(y.Key));
    }
}
