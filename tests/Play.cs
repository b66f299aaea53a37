using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the start's scene as the terminal does, and reads what its screen shows.
/// </summary>
static class Play
{
    /// <summary>
    /// A fresh start with no saved settings, its draws fixed by the seed.
    /// </summary>
    public static GameScene Start(int seed = 1)
    {
        PlayerPrefs.DeleteAll();
        Random.InitState(seed);
        return GameScene.Build();
    }

    /// <summary>
    /// New Game against a dealer with no skills, waiting for the wager.
    /// </summary>
    public static GameScene NewGame(int seed = 1)
    {
        GameScene scene = Start(seed);
        scene.Command("new");
        scene.blackJack.currentEnemy.skills = 0;
        return scene;
    }

    /// <summary>
    /// Goes on to round 1 with these skills, as Next Round does after the shop.
    /// </summary>
    public static void NextRoundWith(GameScene scene, Shop.Skills skills)
    {
        scene.shop.playerSkills = skills;
        scene.blackJack.round = 1;
        scene.shop.NextRound();
        scene.Run(20);
        scene.blackJack.currentEnemy.skills = 0;
    }

    /// <summary>
    /// Bets, gives both hands these cards and stays; the change in the player's HP.
    /// </summary>
    public static int Settle(GameScene scene, int steps, string[] player, string[] dealer)
    {
        int before = scene.blackJack.PlayerHP;
        scene.Command("wager " + steps);
        scene.Command("bet");
        Hands("Hand")[0].cards = Cards(player);
        Hands("DealerHand")[0].cards = Cards(dealer);
        scene.Command("stay");
        return scene.blackJack.PlayerHP - before;
    }

    /// <summary>
    /// With seed 6, five sets at the highest wager beat the first dealer.
    /// </summary>
    public static string ToShop(GameScene scene)
    {
        string output = "";
        for(int set = 0; set < 5; set++)
        {
            scene.Command("wager 20");
            scene.Command("bet");
            output = scene.Command("stay");
        }
        return output;
    }

    public static List<Hand> Hands(string name)
    {
        return Object.FindObjectsOfType<Hand>().Where(h => h.gameObject.name == name).ToList();
    }

    public static List<Card> Cards(params string[] faces)
    {
        return faces.Select(f => new Card(f == "Ace" ? new List<int> { 1, 11 } : new List<int> { int.TryParse(f, out int v) ? v : 10 }, f, Card.Suit.CROWNS, true)).ToList();
    }

    /// <summary>
    /// The last screen that a command's answer holds.
    /// </summary>
    public static string Screen(string output)
    {
        return output.Substring(output.LastIndexOf("== "));
    }

    /// <summary>
    /// What follows "name: " on a line of the last screen.
    /// </summary>
    public static string Value(string output, string name)
    {
        return Screen(output).Split('\n').First(l => l.StartsWith(name + ":")).Substring(name.Length + 1).Trim();
    }
}
