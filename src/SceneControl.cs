/*
 * Switches between scenes that are each a camera plus a root object, behind a curtain close and
 * reopen. SwapScene runs one swap coroutine at a time; it maps "Continue" and "New Game" onto real
 * scene names, prepares the shop or game, and keeps the continue card in step with whether the
 * game can be continued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneControl : MonoBehaviour
{
    public static SceneControl instance;

    public SceneLookupDict sceneDict;

    private SceneRefs currentScene;

    Coroutine swapCoroutine;

    public BlackJack blackJackReference;

    public Image continueCardRef;
    public Sprite continueSprite;
    public Sprite cardBackSprite;

    private void Awake()
    {
        instance = this;
        currentScene = sceneDict["Menu"];
        HandleContinue();
    }

    private void HandleContinue()
    {
        if(blackJackReference.canContinue)
        {
            continueCardRef.sprite = continueSprite;
            continueCardRef.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            continueCardRef.sprite = cardBackSprite;
            continueCardRef.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private string currentSceneName = "Menu";

    private void Update()
    {
        // The keys are ignored mid-swap, since swapCoroutine is cleared only when a swap finishes.
        if(swapCoroutine == null)
        {
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Q) || Input.GetKeyDown(KeyCode.P))
            {
                if(currentSceneName != "Menu")
                {
                    SwapScene("Menu");
                }
                else
                {
                    ExitGame();
                }
            }
        }
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void SwapScene(string scene)
    {
        if(swapCoroutine != null)
        {
            StopCoroutine(swapCoroutine);
        }

        swapCoroutine = StartCoroutine(SwapCoroutine(scene));
    }

    private IEnumerator SwapCoroutine(string scene)
    {
        bool continuing = false;

        if(scene == "Continue")
        {
            // "Continue" goes to the shop or the game depending on inShop, and marks the swap so
            // the game is not restarted.
            scene = blackJackReference.inShop ? "Shop" : "Game";
            continuing = true;
        }

        if(scene == "New Game")
        {
            scene = "Game";
            // -1 is the number Jukebox maps to "Triumph"; a new game swaps it for a random track
            // from 0 to 8.
            if (Jukebox.instance.songNumber == -1)
            {
                Jukebox.instance.PlaySong(Jukebox.instance.PickSpecificSong(Random.Range(0, 9)));
            }
            blackJackReference.round = 0;
        }

        if(scene == "Shop")
        {
            Shop.instance.SetupShop(blackJackReference.enemyDict[blackJackReference.encounterOrder[blackJackReference.round].Value]);
        }

        SFXManager.instance.PlaySFX("Curtain");

        CurtainControl.instance.ToggleCurtains(false, 0.5f);

        // Longer than the 0.5-second close, so the old scene is switched off only once the
        // curtains have met.
        yield return new WaitForSeconds(0.8f);

        currentScene.camera.gameObject.SetActive(false);
        currentScene.sceneObject.SetActive(false);

        currentScene = sceneDict[scene];
        currentScene.camera.gameObject.SetActive(true);
        currentScene.sceneObject.SetActive(true);

        HandleContinue();

        // Only a fresh game calls StartNewGame; a continued game runs NewSet only when resetting
        // is set.
        if(!continuing && scene == "Game")
        {
            blackJackReference.StartNewGame();
        }
        else if(continuing && scene == "Game" && blackJackReference.resetting)
        {
            StartCoroutine(blackJackReference.NewSet());
        }

        CurtainControl.instance.ToggleCurtains(true, 0.5f);

        currentSceneName = scene;

        swapCoroutine = null;
    }
}
