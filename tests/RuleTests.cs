/*
 * Checks the game's rules end to end by driving a built scene through the helpers in Play, setting
 * hand cards and shop skills directly between commands. Each test starts from Play.NewGame, so
 * saved settings are cleared, draws follow the seed and the dealer has no skills. State carries
 * from one step to the next: HP, round, skills and the scene's hands are shared, so the order of
 * calls inside a test matters. Helpers at the end read the wager line, count owned skills and
 * capture a hand's text.
 */
using System.Linq;
using Xunit;

/// <summary>
/// The rules that the jobs rest on, related cases together.
/// </summary>
public class RuleTests
{
    [Fact]
    public void TheHandTextNamesBustBlackjackCharlieAndNothingCounted()
    {
        GameScene scene = Play.NewGame();
        // Cards are swapped in after the deal and before Stay, so the text reflects only these
        // cards: 10+10+5 = 25 is over 21.
        Assert.Equal("-BUST-", StayText(scene, "10", "10", "5"));
        Assert.Equal("-BLACKJACK-", StayText(scene, "Ace", "King"));
        Assert.Equal("-21-", StayText(scene, "7", "7", "7"));
        // Five cards totalling 15 show their count while FIVE_CARD_CHARLIE is not owned.
        Assert.Equal("-15-", StayText(scene, "2", "2", "2", "4", "5"));
        scene.shop.playerSkills = Shop.Skills.FIVE_CARD_CHARLIE;
        Assert.Equal("-CHARLIE-", StayText(scene, "2", "2", "2", "4", "5"));
        // Charlie still needs a total that is not bust: 10+2+2+4+5 = 23.
        Assert.Equal("-BUST-", StayText(scene, "10", "2", "2", "4", "5"));
        Assert.Equal("--", StayText(scene, "Queen"));

        Play.NextRoundWith(scene, Shop.Skills.HIT_TO_22);
        // Under HIT_TO_22, Ace, Ace is expected to count as a blackjack, 22 stands as a total and
        // 23 busts.
        Assert.Equal("-BLACKJACK-", StayText(scene, "Ace", "Ace"));
        Assert.Equal("-22-", StayText(scene, "10", "10", "2"));
        Assert.Equal("-BUST-", StayText(scene, "10", "10", "3"));
    }

    [Fact]
    public void TheWagerIsStepsOfTheRoundPlusVenomCappedAtHp()
    {
        GameScene scene = Play.NewGame();
        // In round 0 one step is 5 HP and twenty steps are 100.
        Assert.Equal("5", Wager(scene, 1));
        Assert.Equal("100", Wager(scene, 20));
        // Forty steps on the slider still show 100, the same as twenty.
        scene.blackJack.WageSlider(40);
        Assert.Equal("100", scene.blackJack.wagerText.text);
        scene.blackJack.PlayerHP = 50;
        Assert.Equal("50", Wager(scene, 20));
        // One step would be 5, but the wager is held to the 3 HP left.
        scene.blackJack.PlayerHP = 3;
        Assert.Equal("3", Wager(scene, 1));

        Play.NextRoundWith(scene, Shop.Skills.WAGER_INCREASE);
        scene.blackJack.PlayerHP = 1000;
        // With WAGER_INCREASE in round 1, a step is worth 10, so forty steps are 400.
        Assert.Equal("10", Wager(scene, 1));
        Assert.Equal("400", Wager(scene, 40));
        scene.blackJack.currentEnemy.skills = Shop.EnemySkills.TRUE_VENOM;
        // An 18 against 18 is a push, so the settle itself does not move HP while TRUE_VENOM is
        // set.
        Play.Settle(scene, 1, new[] { "10", "8" }, new[] { "10", "8" });
        // After that settle both wagers are 10 higher than before: 20 and 410.
        Assert.Equal("20", Wager(scene, 1));
        Assert.Equal("410", Wager(scene, 40));
    }

    [Fact]
    public void SettlementPaysWinsBlackjacksAndCharliesAndCapsThePayout()
    {
        GameScene scene = Play.NewGame();
        string[] dealer18 = { "10", "8" };
        // Two steps wager 10: a win pays +10, a loss costs 10, and a tie or both blackjacks pay
        // nothing.
        Assert.Equal(10, Play.Settle(scene, 2, new[] { "10", "9" }, dealer18));
        Assert.Equal(-10, Play.Settle(scene, 2, new[] { "10", "7" }, dealer18));
        Assert.Equal(0, Play.Settle(scene, 2, new[] { "10", "8" }, dealer18));
        Assert.Equal(10, Play.Settle(scene, 2, new[] { "10", "8" }, new[] { "10", "6", "10" }));
        // A blackjack pays one and a half times the wager: 10 × 1.5 = 15.
        Assert.Equal(15, Play.Settle(scene, 2, new[] { "Ace", "King" }, dealer18));
        Assert.Equal(0, Play.Settle(scene, 2, new[] { "Ace", "King" }, new[] { "Ace", "Queen" }));
        // Without FIVE_CARD_CHARLIE, five cards worth 11 simply lose to 18.
        Assert.Equal(-10, Play.Settle(scene, 2, new[] { "2", "2", "2", "2", "3" }, dealer18));
        Assert.Equal(-10, Play.Settle(scene, 2, new[] { "10", "10", "5" }, new[] { "10", "6", "10" }));
        scene.shop.playerSkills = Shop.Skills.FIVE_CARD_CHARLIE | Shop.Skills.BUST_PUSH;
        Assert.Equal(10, Play.Settle(scene, 2, new[] { "2", "2", "2", "2", "3" }, dealer18));
        // BUST_PUSH turns a bust into a push only when the dealer also busts; against 18 it still
        // loses.
        Assert.Equal(0, Play.Settle(scene, 2, new[] { "10", "10", "5" }, new[] { "10", "6", "10" }));
        Assert.Equal(-10, Play.Settle(scene, 2, new[] { "10", "10", "5" }, dealer18));
        // The player's net is +5 across these settles, so the dealer's starting 250 falls to 245.
        Assert.Equal("HP: 245", Play.Value(scene.Screen(), "dealerHP"));

        // A blackjack on 400 would bring 1000 back, but a dealer of 500 HP pays at most 500 + 400.
        Play.NextRoundWith(scene, Shop.Skills.WAGER_INCREASE);
        scene.blackJack.PlayerHP = 1000;
        Assert.Equal(500, Play.Settle(scene, 40, new[] { "Ace", "King" }, dealer18));
    }

    [Fact]
    public void DoubleAndSplitAreRefusedWhereTheRulesSay()
    {
        GameScene scene = Play.NewGame();
        scene.Command("bet");
        Hand hand = Play.Hands("Hand")[0];
        hand.cards = Play.Cards("2", "2", "2");
        // A three-card hand may not double without DOUBLE_DOWN_WHENEVER, so the wager stays 5.
        scene.blackJack.Double();
        Assert.Equal(5, hand.HandWager);
        scene.shop.playerSkills = Shop.Skills.DOUBLE_DOWN_WHENEVER;
        scene.blackJack.Double();
        Assert.Equal(10, hand.HandWager);
        // Running frames lets the doubled hand finish before the next deal.
        scene.Run(20);

        scene.Command("bet");
        Play.Hands("Hand")[0].cards = Play.Cards("10", "9");
        scene.blackJack.Split();
        // Without SPLIT_ANYTHING, a 10 and a 9 do not split.
        Assert.Single(Play.Hands("Hand"));
        scene.shop.playerSkills = Shop.Skills.SPLIT_ANYTHING;
        for(int i = 0; i < 3; i++)
        {
            scene.blackJack.Split();
        }
        // Three split calls are expected to leave three hands, not four.
        Assert.Equal(3, Play.Hands("Hand").Count);
        // One stay for each of the three hands closes the deal.
        scene.Command("stay");
        scene.Command("stay");
        scene.Command("stay");

        scene.Command("bet");
        hand = Play.Hands("Hand")[0];
        hand.cards = Play.Cards("10", "9");
        scene.blackJack.PlayerHP = 4;
        scene.blackJack.Split();
        // With 4 HP left, neither a split nor a double costing another 5 is allowed.
        scene.blackJack.Double();
        Assert.Single(Play.Hands("Hand"));
        Assert.Equal(5, hand.HandWager);
        scene.shop.playerSkills = Shop.Skills.RISK_TAKER | Shop.Skills.SPLIT_ANYTHING;
        scene.blackJack.Split();
        Assert.Equal(2, Play.Hands("Hand").Count);
        // RISK_TAKER lets the split go through even though it takes HP from 4 to -1.
        Assert.Equal(-1, scene.blackJack.PlayerHP);
    }

    [Fact]
    public void TheDeckHolds156CardsShufflesThemFaceDownAndCounts()
    {
        StandardDeck deck = new StandardDeck();
        // 156 cards make three full 52-card sets.
        Assert.Equal(156, deck.deck.Count);
        Assert.Equal(0, deck.GetRunningCount());
        deck.deck.ForEach(c => c.faceUp = true);
        string before = string.Join(",", deck.deck.Select(c => c.ToString()).OrderBy(c => c));
        deck.Shuffle();
        Assert.All(deck.deck, c => Assert.False(c.faceUp));
        Assert.Equal(before, string.Join(",", deck.deck.Select(c => c.ToString()).OrderBy(c => c)));
        // The deck is replaced with five known cards so the running count depends on these alone.
        deck.deck = Play.Cards("Ace", "5", "King", "8", "3");
        Assert.Equal(0, deck.GetRunningCount());
        deck.deck.RemoveAt(4);
        Assert.Equal(1, deck.GetRunningCount());

        GameScene scene = Play.NewGame();
        Play.NextRoundWith(scene, Shop.Skills.POSITIVE_COUNT | Shop.Skills.CARD_COUNT);
        // 146 left is ten fewer than a fresh 156-card deck.
        Assert.Equal("Cards Left: 146 / Running Count: 10", Play.Value(scene.Screen(), "deckInfo"));
    }

    [Fact]
    public void TheShopSellsWhileHpStaysAboveThePriceAtMostSixteenAndSecondChanceOnce()
    {
        GameScene scene = Play.NewGame(6);
        Play.ToShop(scene);
        // Right after ToShop this buy has no set outcome; HP is fixed on the next line.
        scene.shop.BuyCard();
        scene.blackJack.PlayerHP = 200;
        scene.shop.BuyCard();
        // At exactly 200 HP the buy is refused, while 201 buys and leaves 1, so a card costs 200
        // here.
        Assert.Equal(200, scene.blackJack.PlayerHP);
        scene.blackJack.PlayerHP = 201;
        scene.shop.BuyCard();
        Assert.Equal(1, scene.blackJack.PlayerHP);

        scene.blackJack.PlayerHP = 1000000;
        // Marking the second chance as used keeps it out of the cards on offer.
        scene.shop.hadSecondChance = true;
        for(int i = 0; i < 13; i++)
        {
            int owned = Owned(scene);
            scene.shop.BuyCard();
            Assert.Equal(owned + 1, Owned(scene));
        }
        scene.shop.BuyCard();
        // The fifteenth owned skill comes from the buy on the previous line, with SECOND_CHANCE
        // not among them.
        Assert.Equal(15, Owned(scene));
        Assert.False(scene.shop.CheckSkill(Shop.Skills.SECOND_CHANCE));
        scene.shop.BuyCard();
        Assert.Equal(16, scene.shop.skillHand.visualCards.Count);
        // The fourteen later buys are priced 400 up to 3000 in steps of 200; their sum is 200 × (2
        // + 15) × 14 / 2 = 23800, so the sixteenth card is not charged.
        Assert.Equal(1000000 - 200 * (2 + 15) * 14 / 2, scene.blackJack.PlayerHP);
    }

    [Fact]
    public void NewGameResetsContinueReturnsAndACutOffDealStartsAgain()
    {
        GameScene scene = Play.NewGame(6);
        Play.ToShop(scene);
        scene.Command("esc");
        // After leaving from the shop, continue returns to the shop screen.
        Assert.StartsWith("== Shop ==", Play.Screen(scene.Command("continue")));
        scene.Command("buy");

        scene.Command("next");
        scene.Command("esc");
        Assert.StartsWith("wager, bet", Play.Value(scene.Command("continue"), "buttons"));
        // The hand line is expected to show its text, a wager of 10 and two card faces.
        Assert.Matches(@"^-\w+- wager 10 \| \S+ \S+$", Play.Value(scene.Command("bet"), "Hand"));

        scene.Command("esc");
        // New Game is expected to return the round, both HP totals and the owned skills to their
        // starting values.
        string output = scene.Command("new");
        Assert.Equal(0, scene.blackJack.round);
        Assert.Equal("250", Play.Value(output, "playerHP"));
        Assert.Equal("HP: 250", Play.Value(output, "dealerHP"));
        Assert.Equal(0, Owned(scene));
    }

    static int Owned(GameScene scene)
    {
        // A skill counts as owned when CheckSkill reports it for that enum value.
        return System.Enum.GetValues<Shop.Skills>().Count(s => scene.shop.CheckSkill(s));
    }

    static string Wager(GameScene scene, int steps)
    {
        return Play.Value(scene.Command("wager " + steps), "wager");
    }

    /// <summary>
    /// Deals, gives the player these cards and stays; the hand's text as Stay shows it.
    /// </summary>
    static string StayText(GameScene scene, params string[] cards)
    {
        scene.Command("bet");
        Hand hand = Play.Hands("Hand")[0];
        hand.cards = Play.Cards(cards);
        // A lone card is turned face down, which the hand text shows as "--".
        if(cards.Length == 1)
        {
            hand.cards[0].faceUp = false;
        }
        scene.blackJack.Stay();
        // The text is read before frames run, since the round may go on after Stay.
        string text = hand.textObject.text;
        scene.Run(20);
        return text;
    }
}
