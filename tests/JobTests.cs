/*
 * Drives the game through a GameScene that tests build with GameScene.Build or Play's helpers,
 * send text commands to and read back as a screen of named fields. Assertions check those fields,
 * the scene's objects and the values saved in PlayerPrefs. The number given to Play.NewGame in
 * some tests goes with an outcome the test needs, such as a pair at 24 or a won hand at 1.
 * PlayerPrefs writes a file beside the program, so its values outlive a single test unless
 * cleared.
 */
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// One short test for each job in the jobs list, in its order.
/// </summary>
public class JobTests
{
    [Fact]
    public void StartShowsTheMenuWithTheSavedSettingsAndASong()
    {
        // Clears saved settings first, since PlayerPrefs keeps them in a file; the three values
        // set next are what the menu must show.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat("BGMVolume", 0.3f);
        PlayerPrefs.SetFloat("SFXVolume", 0.7f);
        PlayerPrefs.SetString("Palette", "Deep Sea");
        GameScene scene = GameScene.Build();
        string screen = scene.Screen();

        Assert.StartsWith("== Menu ==", screen);
        // Slider values show as whole percents: 0.3 gives 30 and 0.7 gives 70.
        Assert.Equal("30", Play.Value(screen, "musicVolume"));
        Assert.Equal("70", Play.Value(screen, "soundVolume"));
        Assert.Equal("Deep Sea", Play.Value(screen, "paletteName"));
        // Nine songs, numbered 0 to 8; the skip test wraps with % 9.
        Assert.InRange(scene.jukebox.songNumber, 0, 8);
        // The song plays at half the music setting, 0.3 giving 0.15.
        Assert.Equal(scene.jukebox.PickSpecificSong(scene.jukebox.songNumber) + " at volume 0.15", Play.Value(screen, "song"));
        Assert.Equal("Launch", Play.Value(screen, "achievements"));
        // A fresh start has no run to continue, so that button is absent.
        Assert.DoesNotContain("continue", Play.Value(screen, "buttons"));
    }

    [Fact]
    public void NewGameStartsTheRunAtRoundZero()
    {
        GameScene scene = Play.Start();
        string output = scene.Command("new");

        Assert.StartsWith("== Game ==", Play.Screen(output));
        // The curtain sound plays at the effects volume: 0.50 here, and 0.70 once sfx 0.7 is set
        // in TheSoundSliderSetsTheEffectsVolume.
        Assert.Contains("Curtain 0.50", Play.Value(output, "sounds"));
        Assert.Equal(0, scene.blackJack.round);
        Assert.Equal("250", Play.Value(output, "playerHP"));
        Assert.Equal("HP: 250", Play.Value(output, "dealerHP"));
        Assert.Equal("Dealer " + scene.blackJack.encounterOrder[0].Value, Play.Value(output, "pictures"));
        // The dealers come in key order, fourteen of them, so round 13 is the last.
        Assert.Equal(scene.blackJack.encounterOrder.OrderBy(e => e.Key), scene.blackJack.encounterOrder);
        Assert.Equal(14, scene.blackJack.encounterOrder.Count);
        Assert.StartsWith("wager, bet;", Play.Value(output, "buttons"));
    }

    [Fact]
    public void BetTakesTheWagerAndDeals()
    {
        GameScene scene = Play.NewGame();
        Assert.Equal("Cards Left: 156", Play.Value(scene.Screen(), "deckInfo"));
        // The command's 3 shows as a wager of 15, and the bet takes those 15 from 250, leaving
        // 235.
        Assert.Equal("15", Play.Value(scene.Command("wager 3"), "wager"));
        string output = scene.Command("bet");

        Assert.Equal("235", Play.Value(output, "playerHP"));
        // The player's hand shows a tag between dashes, the wager and two cards with no ##; the
        // dealer's shows a number, one card and ## for the card kept face down.
        Assert.Matches(@"^-\w+- wager 15 \| [^#\s]+ [^#\s]+$", Play.Value(output, "Hand"));
        Assert.Matches(@"^-\d+- \| [^#\s]+ ##$", Play.Value(output, "DealerHand"));
        Assert.StartsWith("hit, stay, double", Play.Value(output, "buttons"));
    }

    [Fact]
    public void HitDrawsUntilItStaysByItselfAtBustOrTheLimit()
    {
        GameScene scene = Play.NewGame();
        scene.Command("bet");
        string output;
        int hits = 0;
        // Hits until the buttons go back to wager and bet, which happens by itself at a bust or at
        // 21; the cap of 10 ends the loop if that never happens.
        do
        {
            output = scene.Command("hit");
            hits++;
        }
        while(!Play.Value(output, "buttons").StartsWith("wager, bet") && hits < 10);

        // The hand holds the two dealt cards plus one per hit, so three hits must show five cards.
        Assert.Matches(@"Hand: -(BUST|21)- wager 5 \|( \S+){" + (hits + 2) + "}\n", output);
    }

    [Fact]
    public void StayPlaysTheDealerAndSettlesAWinWithChips()
    {
        // With 1 the hand is won: 5 passes from the dealer to the player, giving 255 and 245, and
        // the burst is of 10 chips.
        GameScene scene = Play.NewGame(1);
        scene.Command("bet");
        string output = scene.Command("stay");

        Assert.DoesNotMatch("DealerHand: .*##", output.Substring(output.IndexOf("DealerHand")));
        Assert.Equal("255", Play.Value(output, "playerHP"));
        Assert.Equal("HP: 245", Play.Value(output, "dealerHP"));
        Assert.Equal(10, scene.chipBurst.chips.Count);
        Assert.Contains("ChipTake", Play.Value(output, "sounds"));
    }

    [Fact]
    public void DoubleDoublesTheWagerDrawsOneCardAndStays()
    {
        GameScene scene = Play.NewGame();
        scene.Command("bet");
        string output = scene.Command("double");

        // The wager of 5 doubles to 10, so 250 falls to 240, and the one extra card makes three.
        Assert.Contains("playerHP: 240\n", output);
        Assert.Matches(@"Hand: -\w+- wager 10 \|( \S+){3}\n", output);
        Assert.StartsWith("wager, bet", Play.Value(output, "buttons"));
    }

    [Fact]
    public void SplitMakesASecondHandFromAPair()
    {
        // With 24 the first two cards are a pair; the split puts down a second wager of 5, so 250
        // less 5 twice gives 240.
        GameScene scene = Play.NewGame(24);
        scene.Command("bet");
        string output = scene.Command("split");

        Assert.Equal("240", Play.Value(output, "playerHP"));
        Assert.Matches(@"^-\d+- wager 5 \| \S+ \S+$", Play.Value(output, "Hand 1"));
        Assert.Matches(@"^-\d+- wager 5 \| \S+ \S+$", Play.Value(output, "Hand 2 (playing)"));
    }

    [Fact]
    public void SurrenderGivesHalfTheWagerBack()
    {
        GameScene scene = Play.NewGame();
        // Setting the skill makes the bet offer surrender; the player then ends at 247 and the
        // dealer at 253, so 3 of the 5 wagered go to the dealer.
        scene.shop.playerSkills = Shop.Skills.SURRENDER;
        Assert.Contains("surrender", Play.Value(scene.Command("bet"), "buttons"));
        string output = scene.Command("surrender");

        Assert.Equal("247", Play.Value(output, "playerHP"));
        Assert.Equal("HP: 253", Play.Value(output, "dealerHP"));
    }

    [Fact]
    public void TheShuffleCardReshufflesAndCardCounterShowsTheCount()
    {
        GameScene scene = Play.NewGame();
        scene.shop.playerSkills = Shop.Skills.CARD_COUNT;
        // Plays up to 40 bet-and-stay sets until Cards Left rises, which marks a reshuffle; the
        // deck is then full again at 156. Split(' ')[2] is the number after "Cards Left:", and the
        // running count may be negative.
        int last = 156;
        bool reshuffled = false;
        for(int set = 0; set < 40 && !reshuffled; set++)
        {
            scene.Command("bet");
            string info = Play.Value(scene.Command("stay"), "deckInfo");
            Assert.Matches(@"^Cards Left: \d+ / Running Count: -?\d+$", info);
            int left = int.Parse(info.Split(' ')[2]);
            reshuffled = left > last;
            last = left;
        }

        Assert.True(reshuffled);
        Assert.Equal(156, last);
    }

    /// <summary>
    /// The first row gives the plain skills, with venom from the second set on; the second gives
    /// the TRUE skills, with venom from the first.
    /// </summary>
    [Theory]
    [InlineData(Shop.EnemySkills.SPLIT | Shop.EnemySkills.BLIND | Shop.EnemySkills.VILLAIN | Shop.EnemySkills.ANTE_VENOM, 2)]
    [InlineData(Shop.EnemySkills.TRUE_SPLIT | Shop.EnemySkills.TRUE_BLIND | Shop.EnemySkills.TRUE_VILLAIN | Shop.EnemySkills.TRUE_VENOM, 1)]
    public void DealerSkillsHideCardsSplitDrawWellAndPoisonTheWager(Shop.EnemySkills skills, int firstVenomSet)
    {
        GameScene scene = Play.NewGame(3);
        scene.blackJack.currentEnemy.skills = skills;
        // HP this high keeps the player alive through all 20 sets.
        scene.blackJack.PlayerHP = 100000;
        int hidden = 0, splits = 0, dealer21 = 0;
        for(int set = 1; set <= 20; set++)
        {
            scene.Command("bet");
            // Blind hides the player's cards drawn while the player acts.
            string output = scene.Command("hit") + scene.Command("stay");
            // Counts sets where the player's hand line holds ##, the dealer's hand is split in
            // two, or a dealer hand reaches 21 or BLACKJACK; each must happen at least once.
            hidden += Regex.IsMatch(output, @"\n  Hand[^\n]*##") ? 1 : 0;
            splits += output.Contains("DealerHand 2") ? 1 : 0;
            dealer21 += Regex.IsMatch(output, "DealerHand[^\n]*: -(21|BLACKJACK)-") ? 1 : 0;
            Assert.Equal(set >= firstVenomSet, scene.Screen().Contains("venom: "));
        }

        Assert.True(hidden > 0 && splits > 0 && dealer21 > 0, hidden + " hidden, " + splits + " splits, " + dealer21 + " dealer 21s");
    }

    [Fact]
    public void OutOfHpSecondChanceRevivesOnceThenTheRunEnds()
    {
        GameScene scene = Play.NewGame();
        scene.shop.playerSkills = Shop.Skills.SECOND_CHANCE;
        // The first settled loss, 17 against 18, brings HP back to 100 and marks the chance as
        // used; a second loss then returns to the menu with the run over.
        scene.blackJack.PlayerHP = 5;
        Play.Settle(scene, 1, new[] { "10", "7" }, new[] { "10", "8" });
        Assert.Equal(100, scene.blackJack.PlayerHP);
        Assert.True(scene.shop.hadSecondChance);

        Play.Settle(scene, 20, new[] { "10", "7" }, new[] { "10", "8" });
        string screen = scene.Screen();
        Assert.StartsWith("== Menu ==", screen);
        Assert.StartsWith("Triumph", Play.Value(screen, "song"));
        Assert.DoesNotContain("continue", Play.Value(screen, "buttons"));
        Assert.Equal("ContinueCard CardBack", Play.Value(screen, "pictures"));
    }

    [Fact]
    public void ABeatenDealerOpensTheShop()
    {
        GameScene scene = Play.NewGame(6);
        // With ULTIMATE_SURVIVOR held the player reaches the shop at 550 HP; the next dealer and
        // the achievement for beating the first come from encounterOrder.
        scene.shop.playerSkills = Shop.Skills.ULTIMATE_SURVIVOR;
        string output = Play.ToShop(scene);

        Assert.Contains("[Shop]", output);
        Assert.Equal(1, scene.blackJack.round);
        Assert.True(scene.blackJack.inShop);
        Assert.False(scene.blackJack.dealerSprite.enabled);
        Assert.Equal("550", Play.Value(output, "playerHP"));
        Assert.Equal(scene.blackJack.encounterOrder[1].Value, Play.Value(output, "nextDealer"));
        Assert.Equal("Launch, Beat" + scene.blackJack.encounterOrder[0].Value, Play.Value(output, "achievements"));
    }

    [Fact]
    public void TheFourteenthDealerLeadsToTheEnd()
    {
        GameScene scene = Play.NewGame();
        // Round 13 makes the next win beat the fourteenth and last dealer; 1000 HP keeps the
        // player in the run.
        scene.blackJack.round = 13;
        scene.blackJack.PlayerHP = 1000;
        Play.Settle(scene, 20, new[] { "Ace", "King" }, new[] { "10", "8" });

        Assert.StartsWith("== End ==", scene.Screen());
        Assert.StartsWith("Triumph", Play.Value(scene.Screen(), "song"));
        Assert.False(scene.blackJack.canContinue);
        Assert.Equal("Launch, Beat" + scene.blackJack.encounterOrder[0].Value, Play.Value(scene.Screen(), "achievements"));
        scene.Command("esc");
        Assert.DoesNotContain("Triumph", Play.Value(scene.Command("new"), "song"));
    }

    [Fact]
    public void BuySkillCostsMoreEachTimeAndGivesASkill()
    {
        GameScene scene = Play.NewGame(6);
        Play.ToShop(scene);
        string output = scene.Command("buy");
        // The first buy leaves 500 HP and raises the price to 200; the second takes those 200,
        // leaving 300; the third leaves 300 and adds no skill, so two skills are held, one card
        // each.
        Assert.Equal("500", Play.Value(output, "playerHP"));
        Assert.Equal("Buy Skill / 200", Play.Value(output, "buyText"));
        Assert.Matches(@"^\| \[[^\]]+\]$", Play.Value(output, "SkillHand"));
        Assert.NotEqual("", Play.Value(output, "cardDescription"));

        Assert.Equal("300", Play.Value(scene.Command("buy"), "playerHP"));
        output = scene.Command("buy");
        Assert.Equal("300", Play.Value(output, "playerHP"));
        Assert.Equal(2, scene.shop.skillHand.visualCards.Count);
        Assert.Equal(2, System.Enum.GetValues<Shop.Skills>().Count(s => scene.shop.CheckSkill(s)));
    }

    [Fact]
    public void NextRoundGoesOnToTheNextDealer()
    {
        GameScene scene = Play.NewGame(6);
        Play.ToShop(scene);
        string output = scene.Command("next");

        Assert.StartsWith("== Game ==", Play.Screen(output));
        Assert.Equal("Dealer " + scene.blackJack.encounterOrder[1].Value, Play.Value(output, "pictures"));
        Assert.Equal("HP: 500", Play.Value(output, "dealerHP"));
        Assert.Equal("10", Play.Value(output, "wager"));
    }

    [Fact]
    public void ContinueGoesBackToTheTable()
    {
        GameScene scene = Play.NewGame();
        // The hand shown before esc must come back unchanged on continue.
        string hand = Play.Value(scene.Command("bet"), "Hand");
        Assert.Contains("continue", Play.Value(scene.Command("esc"), "buttons"));
        string output = scene.Command("continue");

        Assert.StartsWith("== Game ==", Play.Screen(output));
        Assert.Equal(hand, Play.Value(output, "Hand"));
    }

    [Fact]
    public void KeysGoBackToTheMenuAndQuitFromIt()
    {
        GameScene scene = Play.Start();
        // Each of esc, q and p leaves the game for the menu; q in the game does not quit, while q
        // in the menu does.
        foreach(string key in new[] { "esc", "q", "p" })
        {
            scene.Command("new");
            Assert.StartsWith("== Menu ==", Play.Screen(scene.Command(key)));
        }
        Assert.False(Application.quitting);
        scene.Command("q");
        Assert.True(Application.quitting);

        Play.Start().Command("exit");
        Assert.True(Application.quitting);
    }

    [Fact]
    public void SpaceSkipsTheSongAndTheMusicSliderSetsTheVolume()
    {
        GameScene scene = Play.Start();
        int song = scene.jukebox.songNumber;
        scene.Command("space");
        Assert.Equal((song + 1) % 9, scene.jukebox.songNumber);
        // From song 8 space wraps to 0, BloodRing, at 0.25 before the music setting changes; music
        // 0.3 then gives 0.15 and is saved.
        scene.jukebox.songNumber = 8;
        Assert.Equal("BloodRing at volume 0.25", Play.Value(scene.Command("space"), "song"));

        string output = scene.Command("music 0.3");
        Assert.Equal("30", Play.Value(output, "musicVolume"));
        Assert.Equal("BloodRing at volume 0.15", Play.Value(output, "song"));
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("BGMVolume", 0));
    }

    [Fact]
    public void TheSoundSliderSetsTheEffectsVolume()
    {
        GameScene scene = Play.Start();
        Assert.Equal("70", Play.Value(scene.Command("sfx 0.7"), "soundVolume"));
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("SFXVolume", 0));
        Assert.Contains("Curtain 0.70", Play.Value(scene.Command("new"), "sounds"));
    }

    [Fact]
    public void APaletteSetsTheColoursAndAnUnknownOneChangesNothing()
    {
        GameScene scene = Play.Start();
        string output = scene.Command("palette Deep Sea");
        PaletteDefinition deepSea = scene.paletteControl.paletteDict["Deep Sea"];
        Assert.Equal("Deep Sea", Play.Value(output, "paletteName"));
        // The palette sets shader globals and the main camera's background.
        Assert.Equal(deepSea.splashColor, Shader.GetGlobalColor("_SplashColor"));
        Assert.Equal(deepSea.darkColor, Camera.main.backgroundColor);
        Assert.Equal("Deep Sea", PlayerPrefs.GetString("Palette", ""));

        // An unknown palette name keeps Deep Sea, its colours and the saved name.
        output = scene.Command("palette Nowhere");
        Assert.Equal("Deep Sea", Play.Value(output, "paletteName"));
        Assert.Equal(deepSea.lightColor, Shader.GetGlobalColor("_LightColor"));
        Assert.Equal("Deep Sea", PlayerPrefs.GetString("Palette", ""));
    }

    [Fact]
    public void ANarrowWindowGrowsTheCamera()
    {
        GameScene scene = Play.Start();
        string output = scene.Command("resize 4 3");
        // A 4:3 window is narrower than 16:9, so the size grows to keep the width: 5 × 1.778 /
        // 1.333 ≈ 6.667. A wider 21:9 window leaves it at 5.
        Assert.Equal(5 * (16f / 9f) / (4f / 3f), Camera.main.orthographicSize, 4);
        Assert.Equal("" + Camera.main.orthographicSize, Play.Value(output, "cameraSize"));

        scene.Command("resize 21 9");
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Equal("5", Play.Value(scene.Command("resize 16 9"), "cameraSize"));
    }

    [Fact]
    public void CurtainsCloseAndOpenAtAChangeOfView()
    {
        GameScene scene = Play.Start();
        scene.sceneControl.SwapScene("New Game");
        // Both curtains meet at x 0 within 0.6 s, then within a further second open to -960 and
        // 960.
        scene.Run(0.6f);
        Assert.Equal(0, scene.curtainControl.leftCurtain.anchoredPosition.x);
        Assert.Equal(0, scene.curtainControl.rightCurtain.anchoredPosition.x);
        scene.Run(1);
        Assert.Equal(-960, scene.curtainControl.leftCurtain.anchoredPosition.x);
        Assert.Equal(960, scene.curtainControl.rightCurtain.anchoredPosition.x);
    }

    [Fact]
    public void ChipsAreHiddenAfterABurstAndReused()
    {
        GameScene scene = Play.Start();
        ChipBurst chips = scene.chipBurst;
        // Ten chips are made and all hidden within 2 s; a burst of 4 then shows 4 of the same 10,
        // making no new ones.
        chips.StartCoroutine(chips.Burst(Vector3.zero, Vector3.one, 10));
        scene.Run(2);
        Assert.Equal(10, chips.chips.Count);
        Assert.DoesNotContain(chips.chips, c => c.activeSelf);

        chips.StartCoroutine(chips.Burst(Vector3.zero, Vector3.one, 4));
        Assert.Equal(4, chips.chips.Count(c => c.activeSelf));
        Assert.Equal(10, chips.chips.Count);
    }

    [Fact]
    public void ASpinnerTurnsAtItsSpeed()
    {
        GameScene scene = Play.Start();
        float before = scene.spinner.transform.rotation.eulerAngles.y;
        scene.Run(2);
        // Two seconds of running turn y by twice the speed, to 3 decimal places.
        Assert.Equal(2 * scene.spinner.speed, scene.spinner.transform.rotation.eulerAngles.y - before, 3);
    }

    [Fact]
    public void CardsThatReachTheDiscardPileAreRemoved()
    {
        GameScene scene = Play.NewGame();
        scene.Command("bet");
        // Two cards each for player and dealer; all four are gone once stay settles the hand.
        Assert.Equal(4, Object.FindObjectsOfType<CardRefs>().Length);
        scene.Command("stay");
        Assert.Empty(Object.FindObjectsOfType<CardRefs>());
    }

    [Fact]
    public void CardsAreDrawnWithTheFaceOfTheirIdentifier()
    {
        GameScene scene = Play.NewGame();
        scene.Command("bet");
        Hand player = Play.Hands("Hand")[0];
        Hand dealer = Play.Hands("DealerHand")[0];
        for(int i = 0; i < 2; i++)
        {
            CardRefs refs = player.visualCards[i].GetComponent<CardRefs>();
            // Each front's material is named after its card's identifier and its layer is the
            // table's; the player's second card has y 0, the dealer's is turned to 180.
            Assert.Equal(player.cards[i].identifier, refs.cardFront.GetComponent<MeshRenderer>().material.name);
            Assert.Equal(scene.blackJack.gameObject.layer, refs.cardFront.layer);
        }
        Assert.Equal(0, player.visualCards[1].transform.rotation.eulerAngles.y);
        Assert.Equal(180, dealer.visualCards[1].transform.rotation.eulerAngles.y);
    }

    [Fact]
    public void TheScenesDictionariesLookUpByNameAndSurviveSerialising()
    {
        GameScene scene = Play.Start();
        EnemyDict dealers = scene.blackJack.enemyDict;
        var before = dealers.ToList();
        Assert.True(dealers.Contains("Ivy"));
        Assert.False(dealers.Contains("Nobody"));
        Assert.Equal("Ivy", dealers["Ivy"].name);

        // A serialize and deserialize round trip keeps every pair in order.
        dealers.OnBeforeSerialize();
        dealers.OnAfterDeserialize();
        Assert.Equal(before, dealers.ToList());
    }

    [Fact]
    public void CardValuesCountAcesBothWaysAndMultiplierCardsMultiply()
    {
        Card ace = Play.Cards("Ace")[0];
        // Each ace adds 1 or 11 to each total: 1+1, 1+11, 11+1 and 11+11 give 2, 12, 12 and 22.
        // The x2 card doubles each total: 5 and 15 give 10 and 30.
        Assert.Equal(new[] { 2, 12, 12, 22 }, ace.Add(new System.Collections.Generic.List<int> { 1, 11 }));
        MultiplierCard twice = new MultiplierCard(new System.Collections.Generic.List<int> { 2 }, "x2", Card.Suit.NULL, true);
        Assert.Equal(new[] { 10, 30 }, twice.Add(new System.Collections.Generic.List<int> { 5, 15 }));

        Hand hand = new GameObject("Hand").AddComponent<Hand>();
        hand.cards = Play.Cards("Ace", "Ace", "9");
        // Ace, Ace, 9 gives 11 and 21 with false, and only 21 with true.
        Assert.Equal(new[] { 11, 21 }, hand.DetermineHandValue(false, 21));
        Assert.Equal(new[] { 21 }, hand.DetermineHandValue(true, 21));
        hand.cards = Play.Cards("King", "Queen", "5");
        // King, Queen, 5 gives 25 though over 21; with the 5 face down, 20 is King and Queen
        // alone.
        Assert.Equal(new[] { 25 }, hand.DetermineHandValue(false, 21));
        hand.cards[2].faceUp = false;
        Assert.Equal(new[] { 20 }, hand.DetermineHandValue(true, 21));
        hand.cards.Add(twice);
        // With the 5 still face down, 40 is those 20 doubled by the x2 card.
        Assert.Equal(new[] { 40 }, hand.DetermineHandValue(false, 50));
    }
}
