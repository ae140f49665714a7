/*
 * Drives the game's screens and flow. A round starts by setting up the questions, the timer and
 * the ticking sound. When the bomb callback fires, it switches to the explosion screen. Escape
 * reloads the scene or quits. The sound on/off choice is read from PlayerPrefs in Awake and
 * written back on destroy or quit.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    [SerializeField]
    Button soundOnButton;
    [SerializeField]
    Button soundOffButton;

    [SerializeField]
    Button boomButton;
    [SerializeField]
    Canvas boomCanvas;
    [SerializeField]
    Canvas menuCanvas;
    [SerializeField]
    Canvas gameCanvas;

    [SerializeField]
    AudioManager audioManager;
    [SerializeField]
    BombManager bombManager;
    [SerializeField]
    QuestionsManager questionsManager;
    [SerializeField]
    InputManager inputManager;
    [SerializeField]
    Button plusButton;
    [SerializeField]
    Text addText;

    bool soundActive;

    GameStatus gameState;

    enum GameStatus { Menu,Game, BombExplode }
    void Awake()
    {
        // The default is 1, so sound is on when nothing has been saved yet.
        soundActive = Convert.ToBoolean(PlayerPrefs.GetInt("sound",1));

        if (!soundActive)
        {
            SoundTurnOff();
        }

        // BombBoom is called from BombManager.Update once the countdown ends.
        bombManager.RegisterBoomCb(BombBoom);
                
        boomButton.interactable = false;

        gameCanvas.gameObject.SetActive(false);
        boomCanvas.gameObject.SetActive(false);

        // visText is static, so it survives scene reloads: addText stays visible on the first load
        // only and is hidden after every reload.
        if (!visText)
        {
            addText.gameObject.SetActive(false);
        }

        visText = false;
    }
    static bool visText = true;

    void Update()
    {
        // GetKeyDown is true only on the frame the key goes down. On Android the back button
        // arrives as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // gameState starts as Menu, its first value, so Escape in the menu quits.
            if (gameState == GameStatus.BombExplode || gameState == GameStatus.Game)
            {
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); // reset scene
            }
            else
            {
                Application.Quit();
            }
        }

        if (Input.GetKey(KeyCode.R) &&
            Input.GetKey(KeyCode.RightAlt) &&
            Input.GetKey(KeyCode.LeftAlt))
        {
            // GetKey stays true on every frame the keys are held, and later calls find customCount
            // already at zero.
            questionsManager.RemoveCustom();
        }
    }

    void OnDestroy()
    {
        Save();
    }

    void OnApplicationQuit()
    {
        Save();
    }

    void Save()
    {
        PlayerPrefs.SetInt("sound", soundActive ? 1 : 0);
        PlayerPrefs.Save();
    }

    void BombBoom()
    {
        gameCanvas.gameObject.SetActive(false);
        boomCanvas.gameObject.SetActive(true);

        // Stopping here keeps Update from firing the callback again on later frames.
        bombManager.StopCountdowning();

        audioManager.PlayBoom();

        gameState = GameStatus.BombExplode;

        // Leaves the boom button disabled for 0.8 s after the explosion.
        StartCoroutine(ActiveBoomButton());
    }

    public void SoundTurnOff()
    {
        soundOffButton.gameObject.SetActive(false);
        soundOnButton.gameObject.SetActive(true);

        audioManager.TurnOffAudio();

        soundActive = false;
    }

    public void SoundTurnOn()
    {
        soundOffButton.gameObject.SetActive(true);
        soundOnButton.gameObject.SetActive(false);

        audioManager.TurnOnAudio();

        soundActive = true;

    }

    public void StartGame()
    {
        // SetupPlayers must run before NextQuestion, which reads the per-player lists that
        // SetupPlayers builds.
        questionsManager.SetupPlayers(inputManager.GetPlayers());
        questionsManager.NextQuestion();

        menuCanvas.gameObject.SetActive(false);
        boomCanvas.gameObject.SetActive(false);
        gameCanvas.gameObject.SetActive(true);

        // The counter is reset before counting starts, so time left over from the previous round
        // is not used.
        bombManager.ResetCountdowning(inputManager.GetPlayers());
        bombManager.StartCountdowning();

        audioManager.PlayTick();

        gameState = GameStatus.Game;

        boomButton.interactable = false;
    }

    IEnumerator ActiveBoomButton()
    {
        yield return new WaitForSeconds(.8f);

        boomButton.interactable = true;
    }
}
