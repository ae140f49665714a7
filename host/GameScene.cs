/*
 * Builds the game's single scene in code and keeps it in the static Current, where the console
 * host and the tests reach every widget: a camera, a background, three canvases of widgets under
 * their parent objects, and a Managers object carrying the game's components. As the engine's
 * scene builder it runs inside Engine.Load, after the object list is emptied and before Awake is
 * sent. That order puts the private fields it fills by reflection, and the button listeners, in
 * place before any component wakes. Each reload replaces Current, and widgets read from an older
 * one belong to discarded objects.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the one scene the scripts expect, as the Unity editor's scene would hold it: the
/// objects, the Inspector's fields and the buttons' wiring.
/// </summary>
public class GameScene
{
    public static GameScene Current;

    public Camera mainCamera;
    public Image background;
    public Canvas menuCanvas, gameCanvas, boomCanvas;
    public Slider slider;
    public InputField playersField, addField;
    public Button startButton, soundOnButton, soundOffButton, plusButton, okButton, minusButton, questionButton, boomButton;
    public Text addText, playerText, taskText;
    public GameObject addPanel;
    public AudioSource audioSource;

    public static void Build(int sceneIndex)
    {
        GameScene s = Current = new GameScene();
        s.mainCamera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        s.background = new GameObject("Background").AddComponent<Image>();
        s.background.gameObject.AddComponent<BackgroundChange>();

        GameObject menu = new GameObject("MenuCanvas");
        s.menuCanvas = menu.AddComponent<Canvas>();
        s.slider = Make<Slider>("PlayerSlider", menu);
        // Only the bounds are set here; the stored value stays 0 until something assigns value,
        // whose setter clamps it into 2..10.
        s.slider.minValue = 2;
        s.slider.maxValue = 10;
        s.playersField = Make<InputField>("PlayerField", menu);
        s.startButton = Make<Button>("StartButton", menu);
        s.soundOnButton = Make<Button>("SoundOnButton", menu);
        // Only the off button starts visible; the host's sound command taps whichever of the pair
        // is active.
        s.soundOnButton.gameObject.SetActive(false);
        s.soundOffButton = Make<Button>("SoundOffButton", menu);
        s.plusButton = Make<Button>("PlusButton", menu);
        s.addText = Make<Text>("AddText", menu);
        s.addText.text = "Dotknij +, aby dodać własne zadanie";
        // The panel is a child of the menu and starts hidden, so its field and buttons are
        // inactive, and ignore host taps, until plus shows it.
        s.addPanel = new GameObject("AddPanel", menu);
        s.addPanel.SetActive(false);
        s.addField = Make<InputField>("AddField", s.addPanel);
        s.okButton = Make<Button>("OkButton", s.addPanel);
        s.minusButton = Make<Button>("MinusButton", s.addPanel);

        GameObject game = new GameObject("GameCanvas");
        s.gameCanvas = game.AddComponent<Canvas>();
        s.playerText = Make<Text>("PlayerText", game);
        s.taskText = Make<Text>("TaskText", game);
        s.questionButton = Make<Button>("QuestionButton", game);

        GameObject boom = new GameObject("BoomCanvas");
        s.boomCanvas = boom.AddComponent<Canvas>();
        s.boomButton = Make<Button>("BoomButton", boom);

        GameObject managers = new GameObject("Managers");
        s.audioSource = managers.AddComponent<AudioSource>();
        AudioManager audio = managers.AddComponent<AudioManager>();
        // Blank clips carrying only a name, which Show prints and the tests compare.
        Set(audio, "tickClip", new AudioClip { name = "tick" });
        Set(audio, "boomClip", new AudioClip { name = "boom" });
        Set(audio, "audioSource", s.audioSource);
        BombManager bomb = managers.AddComponent<BombManager>();
        QuestionsManager questions = managers.AddComponent<QuestionsManager>();
        Set(questions, "uiText", s.taskText);
        Set(questions, "playerText", s.playerText);
        Set(questions, "animator", s.taskText.gameObject.AddComponent<Animator>());
        Set(questions, "inputField", s.addField);
        // A Button goes into minusImage; SetValue throws during the build if that field cannot
        // hold one.
        Set(questions, "minusImage", s.minusButton);
        Set(questions, "questionButton", s.questionButton);
        InputManager input = managers.AddComponent<InputManager>();
        Set(input, "slider", s.slider);
        Set(input, "inputField", s.playersField);
        GameManager manager = managers.AddComponent<GameManager>();
        // Copies these public GameScene fields into GameManager fields of the same names; a rename
        // on either side makes a GetField return null and the build throw.
        foreach (string field in new[] { "soundOnButton", "soundOffButton", "boomButton", "boomCanvas", "menuCanvas", "gameCanvas", "plusButton", "addText" })
        {
            Set(manager, field, typeof(GameScene).GetField(field).GetValue(s));
        }
        Set(manager, "audioManager", audio);
        Set(manager, "bombManager", bomb);
        Set(manager, "questionsManager", questions);
        Set(manager, "inputManager", input);

        s.startButton.onClick.AddListener(manager.StartGame);
        s.boomButton.onClick.AddListener(manager.StartGame);
        s.questionButton.onClick.AddListener(questions.NextQuestion);
        s.soundOnButton.onClick.AddListener(manager.SoundTurnOn);
        s.soundOffButton.onClick.AddListener(manager.SoundTurnOff);
        // Plus and minus only show or hide the panel; no game component is told of it.
        s.plusButton.onClick.AddListener(() => s.addPanel.SetActive(true));
        s.minusButton.onClick.AddListener(() => s.addPanel.SetActive(false));
        s.okButton.onClick.AddListener(questions.AddQuestions);
        s.slider.onValueChanged.AddListener(input.SlideChange);
        s.playersField.onEndEdit.AddListener(input.InputChange);
    }

    static T Make<T>(string name, GameObject parent) where T : Component, new()
    {
        return new GameObject(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Needs a non-public instance field of exactly this name; otherwise GetField gives null and
    /// SetValue throws a NullReferenceException.
    /// </summary>
    static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
    }
}
