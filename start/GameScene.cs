// The start's scene: it does the engine's part that a Unity scene load does. It creates the game's
// objects in code, gives each script its references and data, runs the frame loop, turns typed
// commands into the clicks and keys of the scene, and prints what the active view shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Build must make every instance, because the views, buttons and dictionaries exist only after
/// Create. Command and Run then share lastView and lastLines, the baseline that each reported
/// change is measured against.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Each view gets its own layer so that Lines can pick out the hands belonging to the active
    /// view. Child copies a parent's layer, so everything built under a view's root inherits it.
    /// </summary>
    const int MenuLayer = 8;
    const int GameLayer = 9;
    const int ShopLayer = 10;
    const int EndLayer = 11;

    public SceneControl sceneControl;
    public BlackJack blackJack;
    public Shop shop;
    public Jukebox jukebox;
    public SFXManager sfxManager;
    public PaletteControl paletteControl;
    public ChipBurst chipBurst;
    public CurtainControl curtainControl;
    public Rotate spinner;

    /// <summary>
    /// Each command's object, which must be on the screen, and what its click does.
    /// </summary>
    Dictionary<string, (GameObject where, Action<string> click)> buttons = new Dictionary<string, (GameObject, Action<string>)>();

    /// <summary>
    /// Keyed lines seen at the last recorded frame, or at Build. Run compares each new frame's
    /// lines with these by key.
    /// </summary>
    Dictionary<string, string> lastLines = new Dictionary<string, string>();
    /// <summary>
    /// The last view announced. A "[name]" header is written only when the main camera's view
    /// differs from this.
    /// </summary>
    string lastView;

    /// <summary>
    /// Empties the engine, builds the scene and runs the first second, as a scene load and its
    /// first frames do.
    /// </summary>
    public static GameScene Build()
    {
        // Reset clears objects, coroutines, time, keys, quitting and played sounds. It leaves the
        // static achievement list alone, so that list is cleared here.
        Engine.Reset();
        AchievementService.unlocked.Clear();
        GameScene scene = new GameScene();
        scene.Create();
        // One second is 60 frames with no writer, so Awake, Start and the first coroutine steps
        // run without being reported.
        scene.Run(1f);
        // The baseline is taken after that first second, so the first Command reports only what
        // changed after it.
        scene.lastView = scene.ViewName();
        scene.lastLines = scene.Lines();
        return scene;
    }

    void Create()
    {
        // Every manager sits on one object. Engine.Active lists components in the order they were
        // added, so Awake, Start and Update reach them in this order.
        GameObject managers = new GameObject("Managers");
        sceneControl = managers.AddComponent<SceneControl>();
        shop = managers.AddComponent<Shop>();
        jukebox = managers.AddComponent<Jukebox>();
        // This is the single AudioSource on Managers. Screen reads the song line from it through
        // jukebox.GetComponent.
        managers.AddComponent<AudioSource>();
        sfxManager = managers.AddComponent<SFXManager>();
        chipBurst = managers.AddComponent<ChipBurst>();
        curtainControl = managers.AddComponent<CurtainControl>();
        paletteControl = managers.AddComponent<PaletteControl>();
        managers.AddComponent<AchievementInterface>();

        curtainControl.leftCurtain = new GameObject("LeftCurtain").AddComponent<RectTransform>();
        curtainControl.rightCurtain = new GameObject("RightCurtain").AddComponent<RectTransform>();
        // The curtains start apart, one on each side.
        curtainControl.leftCurtain.anchoredPosition = new Vector2(-960, 0);
        curtainControl.rightCurtain.anchoredPosition = new Vector2(960, 0);

        // The scene dictionary must exist before View adds entries to it, and CreateMenu reads the
        // Menu camera from it.
        sceneControl.sceneDict = new SceneLookupDict();
        GameObject menu = View("Menu", MenuLayer);
        GameObject game = View("Game", GameLayer);
        GameObject shopView = View("Shop", ShopLayer);
        View("End", EndLayer);

        // CreateGame must run before the Dealer calls below, because it assigns blackJack, whose
        // enemyDict they fill.
        CreateMenu(menu);
        CreateGame(game);
        CreateShop(shopView);

        chipBurst.chips = new List<GameObject>();
        chipBurst.chipPrefab = new Prefab("Chip", () => new GameObject("Chip"));

        jukebox.songDict = new SongLookupDict();
        string[] songs = { "Triumph", "BloodRing", "Flowers", "Helping", "Person", "Nameless", "Dawn", "Fallen", "Garden", "WitchHunt" };
        for(int i = 0; i < songs.Length; i++)
        {
            // Song lengths rise by 10 per entry: Triumph at i = 0 is 120, and WitchHunt at i = 9
            // is 120 + 90 = 210.
            jukebox.songDict[songs[i]] = new SongData { song = new AudioClip { name = songs[i], length = 120 + 10 * i } };
        }

        sfxManager.musicDict = new MusicLookupDict();
        List<string> sounds = new List<string> { "Curtain", "ChipBet", "ChipTake" };
        // This adds Place1 to Place10 to the three named sounds, 13 clips in all, each of length
        // 1.
        for(int i = 1; i <= 10; i++)
        {
            sounds.Add("Place" + i);
        }
        foreach(string s in sounds)
        {
            sfxManager.musicDict[s] = new AudioClip { name = s, length = 1 };
        }

        // These four names are what "palette NAME" must match, and Screen lists them beside the
        // palette button.
        paletteControl.paletteDict = new PaletteLookupDict();
        Palette("Splash of Red", new Color(0.1f, 0.08f, 0.08f), new Color(0.8f, 0.1f, 0.1f), new Color(0.95f, 0.9f, 0.85f));
        Palette("Deep Sea", new Color(0.02f, 0.06f, 0.15f), new Color(0.1f, 0.6f, 0.8f), new Color(0.85f, 0.95f, 1f));
        Palette("Moss", new Color(0.05f, 0.1f, 0.05f), new Color(0.5f, 0.7f, 0.2f), new Color(0.9f, 0.95f, 0.8f));
        Palette("Paper", new Color(0.2f, 0.2f, 0.2f), new Color(0.5f, 0.5f, 0.5f), new Color(1f, 1f, 1f));

        // Start ranks climb by 2 from 0 to 26 and targets from 17 to 20. Skills combine with |,
        // and each name also names the sprite, the scream clip (name + "Scream") and the
        // achievement, e.g. "BeatIvy".
        blackJack.enemyDict = new EnemyDict();
        Dealer("Ivy", 0, 17, 0, "Ivy plays by the book.");
        Dealer("Bram", 2, 17, Shop.EnemySkills.BLIND, "Bram sometimes deals your cards face down.");
        Dealer("Cora", 4, 17, Shop.EnemySkills.SPLIT, "Cora splits her pairs.");
        Dealer("Dov", 6, 17, Shop.EnemySkills.ANTE_VENOM, "Dov raises the stakes every third set.");
        Dealer("Esme", 8, 18, Shop.EnemySkills.VILLAIN, "Esme sometimes draws just the card she needs.");
        Dealer("Fitz", 10, 18, Shop.EnemySkills.BLIND | Shop.EnemySkills.SPLIT, "Fitz hides your cards and splits his pairs.");
        Dealer("Gale", 12, 18, Shop.EnemySkills.ANTE_VENOM | Shop.EnemySkills.VILLAIN, "Gale raises the stakes and sometimes draws just the card she needs.");
        Dealer("Hugo", 14, 18, Shop.EnemySkills.TRUE_BLIND, "Hugo often deals your cards face down.");
        Dealer("Iris", 16, 19, Shop.EnemySkills.TRUE_SPLIT, "Iris splits any hand from 12 to just under her target.");
        Dealer("Jory", 18, 19, Shop.EnemySkills.TRUE_VENOM, "Jory raises the stakes every set.");
        Dealer("Kit", 20, 19, Shop.EnemySkills.TRUE_VILLAIN, "Kit always draws just the card he needs.");
        Dealer("Lark", 22, 19, Shop.EnemySkills.TRUE_BLIND | Shop.EnemySkills.TRUE_SPLIT, "Lark often hides your cards and splits any hand.");
        Dealer("Moss", 24, 20, Shop.EnemySkills.TRUE_VENOM | Shop.EnemySkills.VILLAIN, "Moss raises the stakes every set and sometimes draws just the card he needs.");
        Dealer("Nell", 26, 20, Shop.EnemySkills.TRUE_VILLAIN | Shop.EnemySkills.TRUE_BLIND, "Nell often hides your cards and always draws just the card she needs.");
    }

    /// <summary>
    /// A view's root and camera, both on the view's own layer; only the menu starts active.
    /// </summary>
    GameObject View(string name, int layer)
    {
        // The camera is a separate object, not a child of the root, so both must be toggled. Only
        // the Menu pair starts active.
        GameObject root = new GameObject(name) { layer = layer };
        GameObject camera = new GameObject(name + " Camera") { layer = layer };
        sceneControl.sceneDict[name] = new SceneRefs { camera = camera.AddComponent<Camera>(), sceneObject = root };
        root.SetActive(name == "Menu");
        camera.SetActive(name == "Menu");
        return root;
    }

    void CreateMenu(GameObject menu)
    {
        sceneControl.continueSprite = new Sprite { name = "Continue" };
        sceneControl.cardBackSprite = new Sprite { name = "CardBack" };
        sceneControl.continueCardRef = Child("ContinueCard", menu).AddComponent<Image>();
        // The continue button sits under the continue card's object, so it is clickable only while
        // that card's object is active.
        Button("continue", Child("Continue", sceneControl.continueCardRef.gameObject), a => sceneControl.SwapScene("Continue"));
        Button("new", Child("New Game", menu), a => sceneControl.SwapScene("New Game"));
        Button("exit", Child("Exit", menu), a => sceneControl.ExitGame());
        // The argument is the palette name. Command has already rejected an empty one.
        Button("palette", Child("Palettes", menu), a => paletteControl.SetPalette(a));

        GameObject music = Child("MusicSlider", menu);
        jukebox.volumeSlider = music.AddComponent<Slider>();
        jukebox.bgmVolumeText = Text("musicVolume", menu);
        // The button's object is the slider, so the command works only while the slider is shown.
        // The value is clamped, e.g. "music 1.5" sets 1 and "music -2" sets 0.
        Button("music", music, a => jukebox.SetVolume(Math.Clamp(Number(a), 0f, 1f)));

        GameObject sound = Child("SoundSlider", menu);
        sfxManager.volumeSlider = sound.AddComponent<Slider>();
        sfxManager.sfxVolumeText = Text("soundVolume", menu);
        Button("sfx", sound, a => sfxManager.SetVolume(Math.Clamp(Number(a), 0f, 1f)));

        paletteControl.paletteName = Text("paletteName", menu);

        CheckValues checkValues = Child("CameraSize", menu).AddComponent<CheckValues>();
        checkValues.cam = sceneControl.sceneDict["Menu"].camera;
        checkValues.text = Text("cameraSize", checkValues.gameObject);

        spinner = Child("Spinner", menu).AddComponent<Rotate>();
    }

    void CreateGame(GameObject game)
    {
        GameObject table = Child("Table", game);
        // BlackJack and CardSpawner share the Table object; both SceneControl and Shop hold the
        // same BlackJack.
        blackJack = table.AddComponent<BlackJack>();
        CardSpawner spawner = table.AddComponent<CardSpawner>();
        sceneControl.blackJackReference = blackJack;
        shop.blackjackReference = blackJack;

        blackJack.cardSpawner = spawner;
        blackJack.handPrefab = new Prefab("Hand", () => HandObject("Hand", true));
        blackJack.dealerHandPrefab = new Prefab("DealerHand", () => HandObject("DealerHand", false));
        blackJack.deckInfo = Text("deckInfo", table);
        blackJack.playerHealthText = Text("playerHP", table);
        blackJack.dealerTargetText = Text("dealerTarget", table);
        blackJack.dealerHealthText = Text("dealerHP", table);
        GameObject venom = Child("VenomPanel", table);
        blackJack.venomChargeCounter = Text("venom", venom);
        // The venom panel starts hidden. Lines skips inactive texts, so the venom count appears
        // only once something shows the panel.
        venom.SetActive(false);

        GameObject wagerPanel = Child("WagerPanel", game);
        blackJack.wagerSlider = Child("WagerSlider", wagerPanel).AddComponent<Slider>();
        blackJack.wagerSlider.maxValue = 20;
        blackJack.wagerText = Text("wager", wagerPanel);
        Button("wager", blackJack.wagerSlider.gameObject, a =>
        {
            // The typed value is rounded, then clamped to 1..20: "wager 7.6" gives 8, "wager 0"
            // gives 1 and "wager 50" gives 20. The result is passed on to WageSlider.
            blackJack.wagerSlider.value = Math.Clamp((float)Math.Round(Number(a)), 1, blackJack.wagerSlider.maxValue);
            blackJack.WageSlider(blackJack.wagerSlider.value);
        });
        Button("bet", Child("Bet", wagerPanel), a => blackJack.InputWager());
        // Hidden at start, so wager and bet answer "not on the screen" until the game shows the
        // panel.
        wagerPanel.SetActive(false);

        blackJack.selectionRoot = Child("Selection", game);
        Button("hit", Child("Hit", blackJack.selectionRoot), a => blackJack.Hit());
        Button("stay", Child("Stay", blackJack.selectionRoot), a => blackJack.Stay());
        // Double, split and surrender each have their own root, so each can be hidden alone while
        // hit and stay stay visible. Hiding selectionRoot hides all five.
        blackJack.doubleRoot = Child("DoubleRoot", blackJack.selectionRoot);
        Button("double", Child("Double", blackJack.doubleRoot), a => blackJack.Double());
        blackJack.splitRoot = Child("SplitRoot", blackJack.selectionRoot);
        Button("split", Child("Split", blackJack.splitRoot), a => blackJack.Split());
        blackJack.surrenderRoot = Child("SurrenderRoot", blackJack.selectionRoot);
        Button("surrender", Child("Surrender", blackJack.surrenderRoot), a => blackJack.Surrender());
        blackJack.selectionRoot.SetActive(false);

        GameObject dealer = Child("Dealer", game);
        dealer.transform.position = new Vector3(4, 3.5f, 5);
        blackJack.dealerSprite = dealer.AddComponent<SpriteRenderer>();

        // The discard pile that cards fly to: a trigger that removes each card reaching it.
        GameObject discard = Child("DiscardPile", game);
        discard.transform.position = new Vector3(-8, 4, 5);
        // The card prefab has a non-trigger collider of radius 0.5. A card touches here when its
        // centre is closer than 0.5 + 0.5 = 1 unit, since the engine tests d² < reach².
        Collider trigger = discard.AddComponent<Collider>();
        trigger.isTrigger = true;
        trigger.radius = 0.5f;

        spawner.matDict = new MatLookupDict();
        // HandLine prints a face-up card's front material name, so these keys are what hand lines
        // show, including "Shuffle".
        foreach(string face in new[] { "2", "3", "4", "5", "6", "7", "8", "9", "10", "Jack", "Queen", "King", "Ace", "Shuffle" })
        {
            spawner.matDict[face] = new Material { name = face };
        }
        // Game cards are built on layer 0, unlike skill cards, which use ShopLayer.
        spawner.cardObject = new Prefab("Card", () => CardObject("Card", 0));
    }

    void CreateShop(GameObject shopView)
    {
        shop.playerHealth = Text("playerHP", shopView);
        GameObject buy = Child("Buy", shopView);
        shop.buyText = Text("buyText", buy);
        // Lines joins line breaks with " / ", so this starts out as "buyText: Buy Skill / 0".
        shop.buyText.text = "Buy Skill\n0";
        Button("buy", buy, a => shop.BuyCard());
        Button("next", Child("Next Round", shopView), a => shop.NextRound());
        GameObject nextDealer = Child("NextDealer", shopView);
        shop.nextEnemySprite = nextDealer.AddComponent<SpriteRenderer>();
        shop.nextEnemyName = Text("nextDealer", shopView);
        shop.nextEnemyDescription = Text("nextDealerSkills", shopView);
        shop.cardDescription = Text("cardDescription", shopView);
        GameObject skillHand = Child("SkillHand", shopView);
        // SkillHand is a child of the shop root, so it takes ShopLayer, and Lines lists it among
        // the shop's hands.
        skillHand.transform.position = new Vector3(0, -2, 5);
        shop.skillHand = skillHand.AddComponent<SkillHand>();
        shop.skillcardPrefab = new Prefab("SkillCard", () => CardObject("SkillCard", ShopLayer));
    }

    /// <summary>
    /// A card: CardRefs, a front and a back with MeshRenderers, a text and a collider that is not a
    /// trigger.
    /// </summary>
    static GameObject CardObject(string name, int layer)
    {
        GameObject card = new GameObject(name) { layer = layer };
        CardRefs refs = card.AddComponent<CardRefs>();
        refs.cardFront = Child("Front", card);
        refs.cardFront.AddComponent<MeshRenderer>();
        refs.cardBack = Child("Back", card);
        refs.cardBack.AddComponent<MeshRenderer>();
        refs.cardText = Text("cardText", card);
        // The collider is not a trigger; it fires only against a trigger such as the discard pile.
        card.AddComponent<Collider>().radius = 0.5f;
        return card;
    }

    /// <summary>
    /// A hand with its text; the player's also has its wager text on a badge, hidden until there is
    /// a wager.
    /// </summary>
    static GameObject HandObject(string name, bool withWager)
    {
        GameObject go = new GameObject(name);
        Hand hand = go.AddComponent<Hand>();
        // The cast holds because Text always adds a TextMeshPro.
        hand.textObject = (TextMeshPro)Text("handText", go);
        if(withWager)
        {
            GameObject badge = Child("WagerBadge", go);
            hand.wagerText = (TextMeshPro)Text("handWager", badge);
            // The badge starts hidden. HandLine adds "wager" only while the badge is active in the
            // hierarchy.
            badge.SetActive(false);
        }
        return go;
    }

    void Palette(string name, Color dark, Color splash, Color light)
    {
        paletteControl.paletteDict[name] = new PaletteDefinition { darkColor = dark, splashColor = splash, lightColor = light };
    }

    void Dealer(string name, int startRank, int target, Shop.EnemySkills skills, string skillDef)
    {
        blackJack.enemyDict[name] = new EnemyDefinition
        {
            startRank = startRank,
            name = name,
            skillDef = skillDef,
            sprite = new Sprite { name = name },
            targetNumber = target,
            skills = skills,
            deathScream = new AudioClip { name = name + "Scream", length = 1 },
            defeatAchievement = "Beat" + name
        };
    }

    static GameObject Child(string name, GameObject parent)
    {
        // The child takes the parent's layer, which keeps a whole view on one layer.
        GameObject go = new GameObject(name) { layer = parent.layer };
        go.transform.SetParent(parent.transform);
        return go;
    }

    static TMP_Text Text(string name, GameObject parent)
    {
        // The text's object name becomes its label in Lines, e.g. "playerHP: ...".
        return Child(name, parent).AddComponent<TextMeshPro>();
    }

    void Button(string command, GameObject where, Action<string> click)
    {
        // Registering a command again replaces the earlier object and click.
        buttons[command] = (where, click);
    }

    static float Number(string s)
    {
        // The invariant culture makes "0.5" parse whatever the locale. It throws on bad text, so
        // Command checks with TryParse first.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// One typed command: a button, a slider move, a key or a window size. Then 20 seconds of game
    /// time run, and the answer holds every line that changed meanwhile and the whole screen.
    /// </summary>
    public string Command(string line)
    {
        // The line splits into at most two parts, so "palette Deep Sea" gives the command
        // "palette" and the argument "Deep Sea".
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if(words.Length == 0)
        {
            return Usage();
        }
        string command = words[0].ToLowerInvariant();
        string argument = words.Length > 1 ? words[1].Trim() : "";
        // Cleared here so the sounds line lists only what this command's frames played.
        AudioSource.played.Clear();

        Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode> { { "esc", KeyCode.Escape }, { "q", KeyCode.Q }, { "p", KeyCode.P }, { "space", KeyCode.Space } };
        if(keys.ContainsKey(command))
        {
            // The key is down for the next frame only, since Frame clears pressed keys at its end.
            Input.Press(keys[command]);
        }
        else if(command == "resize" && words.Length > 1)
        {
            string[] size = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Exactly two positive numbers are required. "resize 4 3" sets every camera's aspect
            // to 4 / 3 ≈ 1.333.
            if(size.Length != 2 || !float.TryParse(size[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float width) || !float.TryParse(size[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float height) || width <= 0 || height <= 0)
            {
                return "resize takes a width and a height, e.g. resize 4 3\n";
            }
            foreach(SceneRefs view in Views())
            {
                view.camera.aspect = width / height;
            }
        }
        else if(buttons.ContainsKey(command))
        {
            bool needsNumber = command == "wager" || command == "music" || command == "sfx";
            // && binds tighter than ||, so this rejects a numeric command with an unparsable
            // argument, or palette with no name.
            if(needsNumber && !float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out _) || command == "palette" && argument == "")
            {
                return command + " takes " + (needsNumber ? "a number" : "a palette's name") + "\n";
            }
            // A button works only while its object is active in the hierarchy, as a hidden UI
            // button could not be clicked.
            if(!buttons[command].where.activeInHierarchy)
            {
                return command + " is not on the screen\n";
            }
            buttons[command].click(argument);
        }
        else
        {
            return Usage();
        }

        StringBuilder output = new StringBuilder();
        // 20 seconds is 1200 frames, with changes written as they happen. The full screen follows.
        Run(20f, output);
        output.Append(Screen());
        return output.ToString();
    }

    static string Usage()
    {
        return "Commands: new, continue, exit, palette NAME, music V, sfx V (0 to 1), wager N, bet, hit, stay, double, split, surrender, buy, next, esc, q, p, space, resize W H\n";
    }

    /// <summary>
    /// Runs the frames at 60 a second, and writes each line of the view that changes as it changes
    /// (the tests pass no writer).
    /// </summary>
    public void Run(float seconds, StringBuilder changes = null)
    {
        // 1 second gives 60 frames and 20 gives 1200. The loop stops early once the game has asked
        // to quit.
        for(int frame = 0; frame < seconds * 60 && !Application.quitting; frame++)
        {
            Engine.Frame(1f / 60f);
            if(changes == null)
            {
                // Without a writer, lastView and lastLines are left as they were, which is why
                // Build sets them itself.
                continue;
            }
            string view = ViewName();
            if(view != lastView)
            {
                changes.Append("[" + view + "]\n");
                lastView = view;
            }
            Dictionary<string, string> lines = Lines();
            foreach(KeyValuePair<string, string> pair in lines)
            {
                // Only new or changed lines are written. A line that disappears is not reported.
                if(!lastLines.TryGetValue(pair.Key, out string old) || old != pair.Value)
                {
                    changes.Append("  " + pair.Value + "\n");
                }
            }
            lastLines = lines;
        }
    }

    IEnumerable<SceneRefs> Views()
    {
        return new[] { "Menu", "Game", "Shop", "End" }.Select(name => sceneControl.sceneDict[name]);
    }

    /// <summary>
    /// The view whose camera is the main camera.
    /// </summary>
    string ViewName()
    {
        // Gives null when none of the four cameras is the main camera; Lines then returns nothing.
        return new[] { "Menu", "Game", "Shop", "End" }.FirstOrDefault(name => sceneControl.sceneDict[name].camera == Camera.main);
    }

    /// <summary>
    /// The texts of the active view, name: text, and every hand on its layer with its text, wager
    /// and cards; keyed so that a changed line can be found.
    /// </summary>
    Dictionary<string, string> Lines()
    {
        Dictionary<string, string> lines = new Dictionary<string, string>();
        string view = ViewName();
        if(view == null)
        {
            return lines;
        }
        GameObject root = sceneControl.sceneDict[view].sceneObject;
        // Inactive and disabled texts are skipped, as are texts inside a hand, which appear in
        // that hand's own line. The view prefix keeps texts of the same name apart, e.g.
        // Game/playerHP and Shop/playerHP.
        foreach(TMP_Text text in root.GetComponentsInChildren<TMP_Text>(false).Where(t => t.enabled && !InHand(t.gameObject)))
        {
            lines[view + "/" + text.gameObject.name] = text.gameObject.name + ": " + text.text.Replace("\n", " / ");
        }
        // Hands of one kind are numbered from left to right; the one raised above the others is
        // the one being played.
        foreach(IGrouping<string, Hand> kind in UnityEngine.Object.FindObjectsOfType<Hand>().Where(h => h.gameObject.layer == root.layer).GroupBy(h => h.gameObject.name))
        {
            List<Hand> hands = kind.OrderBy(h => h.transform.position.x).ToList();
            for(int i = 0; i < hands.Count; i++)
            {
                // A hand is marked playing when any hand of its kind is lower. With three hands at
                // y 0, 0 and 0.5, the third reads "Hand 3 (playing)". The key uses the x order, so
                // reordering moves which key a hand reports under.
                string label = kind.Key + (hands.Count > 1 ? " " + (i + 1) : "") + (hands.Any(h => h.transform.position.y < hands[i].transform.position.y) ? " (playing)" : "");
                lines[view + "/" + kind.Key + i] = label + HandLine(hands[i]);
            }
        }
        return lines;
    }

    static bool InHand(GameObject go)
    {
        // The walk starts at the object itself, so a text on a Hand's own object also counts.
        for(Transform t = go.transform; t != null; t = t.parent)
        {
            if(t.GetComponent<Hand>() != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// A hand as its visual cards show it: a face-up card by its front's material, a face-down one
    /// (turned 180 degrees) as ##, a skill card by its text.
    /// </summary>
    static string HandLine(Hand hand)
    {
        // A line reads like ": 15 wager 4 | King 5", after the label that Lines puts before it.
        StringBuilder line = new StringBuilder(":");
        if(hand.textObject != null)
        {
            line.Append(" " + hand.textObject.text);
        }
        if(hand.wagerText != null && hand.wagerText.gameObject.activeInHierarchy)
        {
            line.Append(" wager " + hand.wagerText.text);
        }
        List<string> cards = new List<string>();
        foreach(GameObject card in hand.visualCards)
        {
            CardRefs refs = card.GetComponent<CardRefs>();
            if(hand is SkillHand)
            {
                cards.Add("[" + refs.cardText.text + "]");
            }
            else if(card.transform.rotation.eulerAngles.y == 180)
            {
                cards.Add("##");
            }
            else
            {
                cards.Add(refs.cardFront.GetComponent<MeshRenderer>().material.name);
            }
        }
        if(cards.Count > 0)
        {
            line.Append(" | " + string.Join(" ", cards));
        }
        return line.ToString();
    }

    /// <summary>
    /// A plain text picture of what the active view's camera shows.
    /// </summary>
    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        string view = ViewName();
        screen.Append("== " + view + " ==\n");
        foreach(string line in Lines().Values)
        {
            screen.Append(line + "\n");
        }
        GameObject root = sceneControl.sceneDict[view].sceneObject;
        // Sprites count only when enabled and set. Images need only a sprite, and each appears as
        // "object sprite".
        List<string> pictures = root.GetComponentsInChildren<SpriteRenderer>(false).Where(r => r.enabled && r.sprite != null).Select(r => r.gameObject.name + " " + r.sprite.name).ToList();
        pictures.AddRange(root.GetComponentsInChildren<Image>(false).Where(i => i.sprite != null).Select(i => i.gameObject.name + " " + i.sprite.name));
        if(pictures.Count > 0)
        {
            screen.Append("pictures: " + string.Join(", ", pictures) + "\n");
        }
        List<string> clickable = buttons.Where(b => b.Value.where.activeInHierarchy).Select(b => b.Key).ToList();
        if(clickable.Contains("palette"))
        {
            // The bare palette entry is replaced by one listing the names, e.g. "palette (Splash
            // of Red, Deep Sea, Moss, Paper)".
            clickable[clickable.IndexOf("palette")] = "palette (" + string.Join(", ", paletteControl.paletteDict.Select(p => p.Key)) + ")";
        }
        screen.Append("buttons: " + string.Join(", ", clickable) + "; keys: esc, q, p, space\n");
        AudioSource music = jukebox.GetComponent<AudioSource>();
        // Volume shows two decimals, so 0.5 reads "0.50". A stopped source shows "none".
        screen.Append("song: " + (music.isPlaying ? music.clip.name + " at volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture) : "none") + "\n");
        if(AudioSource.played.Count > 0)
        {
            // This lists only sounds since the current command began, because Command clears the
            // list first.
            screen.Append("sounds: " + string.Join(", ", AudioSource.played.Select(p => p.clip + " " + p.volume.ToString("0.00", CultureInfo.InvariantCulture))) + "\n");
        }
        if(AchievementService.unlocked.Count > 0)
        {
            // Achievements build up from Build onwards, since only Build clears the list.
            screen.Append("achievements: " + string.Join(", ", AchievementService.unlocked) + "\n");
        }
        Camera camera = Camera.main;
        // Size shows up to three decimals without trailing zeros: 5 reads "5" and 5.25 reads
        // "5.25".
        screen.Append("camera: size " + camera.orthographicSize.ToString("0.###", CultureInfo.InvariantCulture) + ", background " + camera.backgroundColor + "\n");
        return screen.ToString();
    }
}
