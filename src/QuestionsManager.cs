/*
 * Gives each player their own deck of prompt lines, drawn in random order. SetupPlayers builds
 * per-player lists from every text asset under Resources/Texts plus custom entries stored in
 * PlayerPrefs. NextQuestion draws a random line for the current player, then moves on to the next
 * player. Custom entries are stored under the keys Custom0 to CustomN-1, with N kept in
 * customCount and saved as CustomCount on destroy.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestionsManager : MonoBehaviour
{
    [SerializeField]
    TextAsset customText;
    [SerializeField]
    Text uiText;
    [SerializeField]
    Text playerText;
    [SerializeField]
    Animator animator;
    [SerializeField]
    InputField inputField;
    [SerializeField]
    Button minusImage;
    [SerializeField]
    Button questionButton;

    List<string>[] questionsList;
    List<string>[] questionsPool;
    int playersCount;
    int playerIndex;

    int customCount;

    string path = "Custom.txt";

    void Awake()
    {
        path = Application.persistentDataPath + "/" + path;

        customCount = PlayerPrefs.GetInt("CustomCount",0);
    }
    
    public void SetupPlayers(int players)
    {
        playersCount = players;

        // Both arrays are indexed by player, so playersCount must stay equal to their length.
        questionsList = new List<string>[players];
        questionsPool = new List<string>[players];


        for (int i = 0; i < players; ++i)
        {
            questionsList[i] = new List<string>();
        }

        LoadQuestions();

    }

    public void NextQuestion()
    {
        animator.SetTrigger("FadeIn");

        // Remove drops the first matching line, so a line that appears twice in the sources stays
        // available once more.
        string text = questionsList[playerIndex][Random.Range(0, questionsList[playerIndex].Count)];
        questionsList[playerIndex].Remove(text);

        // Refilling from the pool only once the list is empty means a player sees every line
        // before any repeats.
        if(questionsList[playerIndex].Count == 0)
        {
            questionsList[playerIndex] = new List<string>(questionsPool[playerIndex]);
        }

        uiText.text = text;
        playerText.text = "Gracz #" + (playerIndex+1);

        ++playerIndex;

        // Cycles the turns: with 3 players the index goes 0, 1, 2, 0.
        playerIndex = playerIndex % playersCount;


        // Coroutines cannot be started on an inactive GameObject.
        if (gameObject.activeSelf)
        {
            StartCoroutine(BlockNActiveButton());
        }

    }

    void LoadQuestions()
    {
        int questionsPages = 0;

        List<string> questions = new List<string>();

        foreach (var asset in Resources.LoadAll("Texts"))
        {
            TextAsset ta = asset as TextAsset;

            if (ta != null)
            {
                //load questions into questions stack
                var allLines = ta.text.Split('\n');

                // Trim also strips the '\r' left by Windows line endings, and blank lines are
                // skipped.
                foreach (string rawLine in allLines)
                {
                    string line = rawLine.Trim();

                    if (line == string.Empty)
                    {
                        continue;
                    }
                    else
                    {
                        questions.Add(line);
                    }
                }

                questionsPages++;

            }

        }

        questions.AddRange(LoadCustoms());

        Debug.Log("Załadowano " + questions.Count + " akcji z " + questionsPages + " plików.");

        for (int i = 0; i < playersCount; ++i)
        {
            // Each player gets separate copies, so drawing for one player does not empty another
            // player's list.
            questionsList[i] = new List<string>(questions);
            // The player's whole pool, kept apart to refill their list once it is used up.
            questionsPool[i] = new List<string>(questions);
        }

    }

    List<string> LoadCustoms()
    {
        List<string> customs = new List<string>();
        int cnt = 0;
        for (int i = 0; i < customCount; ++i)
        {
            // A missing key returns the empty default and is skipped.
            string custom = PlayerPrefs.GetString("Custom" + i, string.Empty);

            custom.Trim();
            if (custom != string.Empty)
            {
                customs.Add(custom);
                Debug.Log("Custom numer " + cnt + ": " + custom);
                cnt++;
            }
        }

        Debug.Log("Załadowano " + cnt + " customów");

        return customs;
    }

    public void AddQuestions()
    {
        string entireText = inputField.text.Trim();

        // Text already stored as a custom entry is not saved again.
        if (LoadCustoms().Contains(entireText))
        {
            return;
        }

        PlayerPrefs.SetString("Custom" + customCount, entireText);
        // New custom entries reach the players only at the next SetupPlayers, which reloads them.
        ++customCount;

        Debug.Log("Dodano " + entireText);

        minusImage.onClick.Invoke();
        inputField.text = string.Empty;
    }

    public void RemoveCustom()
    {
        // Copied because customCount shrinks inside the loop. With 4 custom entries, looping on
        // customCount itself would delete only keys 0 and 1.
        int count = customCount;

        for (int i = 0; i < count; ++i)
        {
            PlayerPrefs.DeleteKey("Custom" + i);
            --customCount;
        }
    }

    void OnDestroy()
    {
        PlayerPrefs.SetInt("CustomCount", customCount);
        PlayerPrefs.Save();

    }


    IEnumerator BlockNActiveButton()
    {
        questionButton.interactable = false;

        yield return new WaitForSeconds(1f);

        questionButton.interactable = true;
    }
}
