/*
 * Runs levels of five rounds, one line of the levels text per round. For each round it deals
 * letters to the stones, opens matching slots and resets panels and timer. Round state sits in
 * static fields shared with the stone and slot scripts. NextRound saves progress to PlayerPrefs
 * and moves to the next round or level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelControllerScript : MonoBehaviour
{
    public static string firstName;

    public static string secondName;

    public static int currentRound;

    public static bool AddedLetter;

    public static bool CAN_INTERACT = true;

    public bool isDaily;

    [HideInInspector]
    public int _iDailyProgress;

    [HideInInspector]
    public int level;

    public GameObject[] letterButtons;

    public TextAsset levels;

    public int roundTime = 120;

    public GameObject idleHint;

    public float idleTime = 10f;

    private float idleCounter;

    private string[] rounds;

    private ButtonMovingScript buttonMoving;

    private void Start()
    {
        buttonMoving = GetComponent<ButtonMovingScript>();
        // Splitting on both line-break characters and dropping empties lets CRLF files and blank
        // lines pass.
        rounds = levels.text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
        if (isDaily)
        {
            // The daily level comes from the day of the year. With 50 lines (10 levels) it is 2 +
            // day % 9, so levels 2 to 10 and never 1. Five to nine lines make the divisor zero.
            level = 2 + DateTime.Today.DayOfYear % (rounds.Length / 5 - 1);
            // Stored progress counts only if it was saved the same day, as the yyyymmdd number
            // from Today.
            _iDailyProgress = PlayerPrefs.GetInt("DailyDate") == Today() ? PlayerPrefs.GetInt("DailyProgress") : 0;
        }
        else
        {
            level = PlayerPrefs.GetInt("Level", 1);
        }
        StartLevel();
    }

    private void Update()
    {
        if (AddedLetter)
        {
            AddedLetter = false;
            HintOff();
        }
        idleCounter += Time.deltaTime;
        // idleTime is in seconds, so at 0.02 s a frame the hint shows after about 500 frames
        // without a reset.
        if (idleCounter > idleTime)
        {
            idleHint.SetActive(true);
        }
    }

    public void HintOff()
    {
        idleCounter = 0f;
        idleHint.SetActive(false);
    }

    private void StartLevel()
    {
        GameControllerScript game = GameControllerScript.Instance;
        ItemsFromBarController[] items = { game.hint1, game.hint2, game.hint3, game.star };
        for (int i = 0; i < items.Length; i++)
        {
            // Outside daily mode, the tutorial brings back only the first bar item and a normal
            // start brings back the other three. The rest, and all four in daily mode, are faded.
            if (!isDaily && (i == 0) == game.tutorial)
            {
                items[i].ResetPosition();
            }
            else
            {
                items[i].FadeOut(true);
            }
        }
        currentRound = 1;
        StartRound();
    }

    public void StartRound()
    {
        GameControllerScript game = GameControllerScript.Instance;
        string[] names = rounds[((level - 1) * 5 + currentRound - 1) % rounds.Length].Split(' ');
        firstName = names[0];
        secondName = names.Length > 1 ? names[1] : string.Empty;

        List<char> stones = new List<char>(firstName + secondName);
        // The names' letters are padded with random A–Z to one per stone, then shuffled in place.
        // If the names are longer than that, only as many letters as there are stones are shown.
        while (stones.Count < letterButtons.Length)
        {
            stones.Add((char)('A' + UnityEngine.Random.Range(0, 26)));
        }
        for (int i = 0; i < letterButtons.Length; i++)
        {
            int j = UnityEngine.Random.Range(i, stones.Count);
            char stone = stones[j];
            stones[j] = stones[i];
            stones[i] = stone;
            letterButtons[i].GetComponentInChildren<tk2dTextMesh>().text = stone.ToString();
        }

        for (int i = 0; i < buttonMoving.firstRow.Length; i++)
        {
            // Only one slot per letter of its word is shown, so a row holds at most as many
            // letters as it has slots.
            buttonMoving.firstRow[i].SetActive(i < firstName.Length);
            buttonMoving.secondRow[i].SetActive(i < secondName.Length);
        }
        ButtonMovingScript.firstWord = new List<int>(new int[firstName.Length]);
        ButtonMovingScript.secondWord = new List<int>(new int[secondName.Length]);
        ButtonMovingScript.FIRST = new bool[firstName.Length];
        ButtonMovingScript.SECOND = new bool[secondName.Length];
        ButtonMovingScript.IS_SOLVED = false;
        ButtonMovingScript.SOLVE_ALL_STARTED = false;
        buttonMoving.MoveAllToStarter();

        game.WrongAnswerOut();
        game.correctAnswerPanel.SetActive(false);
        game.completedPanel.SetActive(false);
        game.timeUpPanel.SetActive(false);
        game.timer = roundTime;
        game.timerRunning = !game.tutorial;

        if (game.tutorial && currentRound == 1)
        {
            for (int i = 0; i < letterButtons.Length; i++)
            {
                if (letterButtons[i].GetComponentInChildren<tk2dTextMesh>().text[0] == firstName[0])
                {
                    game.MoveNextPosition(buttonMoving.letters[i].starterPosition.position);
                    break;
                }
            }
        }
        else if (game.tutorial && currentRound == 2)
        {
            game.tutorialStage3 = false;
            game.tutorialStage4 = false;
            game.MoveNextPosition(game.hint1Button.position);
        }
        HintOff();
    }

    public void NextRound()
    {
        GameControllerScript game = GameControllerScript.Instance;
        foreach (GameObject letter in buttonMoving.instentiatedObjects)
        {
            letter.GetComponent<InstantiatedLetterScript>().MoveUp();
        }
        buttonMoving.instentiatedObjects.Clear();
        ItemsFromBarController item = currentRound == 1 ? game.hint1 : currentRound == 2 ? game.hint2 : currentRound == 4 ? game.hint3 : currentRound == 5 ? game.star : null;
        if (item != null)
        {
            item.FadeOut(false);
        }
        game.SaveHints();

        if (isDaily && currentRound > _iDailyProgress)
        {
            _iDailyProgress = currentRound;
            PlayerPrefs.SetInt("DailyDate", Today());
            PlayerPrefs.SetInt("DailyProgress", _iDailyProgress);
        }
        if (game.tutorial && currentRound == 2)
        {
            game.tutorial = false;
            PlayerPrefs.SetInt("Tutorial", 1);
            game.hand.SetPositionToDefault();
            game.hand.gameObject.SetActive(false);
        }

        currentRound++;
        // After round 5, a normal game saves the next level and a daily game replays its level.
        // StartLevel resets the round to 1.
        if (currentRound > 5)
        {
            if (!isDaily)
            {
                level++;
                PlayerPrefs.SetInt("Level", level);
            }
            StartLevel();
        }
        else
        {
            StartRound();
        }
    }

    private static int Today()
    {
        return DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
    }
}
