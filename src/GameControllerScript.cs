/*
 * Holds the round's shared state: the countdown, the saved hint count, the tutorial flags and the
 * result panels, reached through the static Instance. Awake loads hints and the tutorial flag from
 * PlayerPrefs, so levelController, hand and hintMesh must be assigned first. Update runs the timer
 * and, one frame after CompletedIn with a reward, spawns the hint reward. The other methods show
 * or hide panels and pass hand moves on.
 */
using UnityEngine;

public class GameControllerScript : MonoBehaviour
{
    public static GameControllerScript Instance;

    public LevelControllerScript levelController;

    public bool tutorial;
    public bool tutorialStage1;
    public bool tutorialStage2;
    public bool tutorialStage3;
    public bool tutorialStage4;
    public bool tutorialStage5;
    public bool tutorialStage6;
    public bool tutorialStage7;
    public bool tutorialStage8;
    public bool tutorialStage9;

    public int timer;
    public bool timerRunning;
    public tk2dTextMesh timerMesh;

    public int hintCount;
    public tk2dTextMesh hintMesh;
    public bool canInstantiateHints;
    public GameObject hintPrefab;

    public ItemsFromBarController hint1;
    public ItemsFromBarController hint2;
    public ItemsFromBarController hint3;
    public ItemsFromBarController star;

    public bool wrongAnswerIn;
    public GameObject wrongAnswerPanel;
    public GameObject correctAnswerPanel;
    public GameObject completedPanel;
    public GameObject timeUpPanel;
    public GameObject tutorialScreen;
    public tk2dTextMesh tutorialTitle;
    public tk2dTextMesh tutorialText;

    public HandControllerScript hand;
    public Transform hint1Button;
    public Transform hint2Button;
    public Transform hint3Button;

    private int reward;
    private float second;

    private void Awake()
    {
        Instance = this;
        hintCount = PlayerPrefs.GetInt("Hints", 0);
        SetHint();
        // The tutorial runs only while its Tutorial preference is unset, and never in daily mode.
        // All nine stage flags start equal to it.
        tutorial = PlayerPrefs.GetInt("Tutorial", 0) == 0 && !levelController.isDaily;
        tutorialStage1 = tutorialStage2 = tutorialStage3 = tutorialStage4 = tutorialStage5 = tutorial;
        tutorialStage6 = tutorialStage7 = tutorialStage8 = tutorialStage9 = tutorial;
        hand.gameObject.SetActive(tutorial);
    }

    private void Update()
    {
        if (timerRunning)
        {
            // Whole seconds are counted from frame time, so at 0.02 s a frame about every 50th
            // frame takes one off the timer. Reaching exactly 0 stops the timer and shows the
            // time-up panel.
            second += Time.deltaTime;
            if (second >= 1f)
            {
                second -= 1f;
                timer--;
                if (timer == 0)
                {
                    timerRunning = false;
                    timeUpPanel.SetActive(true);
                }
            }
        }
        // The mesh is rewritten every frame, even while the timer is stopped.
        timerMesh.text = timer.ToString();

        if (canInstantiateHints)
        {
            // The flag is cleared first, so only one reward is spawned. The reward starts at this
            // object's position and is started towards the hint counter with the stored amount.
            canInstantiateHints = false;
            GameObject hints = Instantiate(hintPrefab, transform.position, Quaternion.identity);
            hints.GetComponent<HintMovingScript>().StartMoving(hintMesh.transform.position, reward);
        }
    }

    public void SetHint()
    {
        hintMesh.text = hintCount.ToString();
    }

    public void SaveHints()
    {
        PlayerPrefs.SetInt("Hints", hintCount);
    }

    public void WrongAnswerIn()
    {
        wrongAnswerIn = true;
        wrongAnswerPanel.SetActive(true);
    }

    public void WrongAnswerOut()
    {
        wrongAnswerIn = false;
        wrongAnswerPanel.SetActive(false);
    }

    public void CorrectAnswerIn(int hints = 0)
    {
        correctAnswerPanel.SetActive(true);
        reward = hints;
        int round = LevelControllerScript.currentRound;
        // Rounds 1, 2 and 4 send out their bar item, and rounds 3 and 5 send none. An item that is
        // already hidden stays put. The reward is stored, but unlike CompletedIn nothing is
        // spawned.
        ItemsFromBarController item = round == 1 ? hint1 : round == 2 ? hint2 : round == 4 ? hint3 : null;
        if (item != null && item.gameObject.activeSelf)
        {
            item.MoveToPosition();
        }
    }

    public void CompletedIn(int hints = 0)
    {
        completedPanel.SetActive(true);
        reward = hints;
        if (hints > 0)
        {
            canInstantiateHints = true;
        }
        if (star.gameObject.activeSelf)
        {
            star.MoveToPosition();
        }
    }

    public void TutorialScreenIn(string title, string text)
    {
        tutorialTitle.text = title;
        tutorialText.text = text;
        tutorialScreen.SetActive(true);
    }

    public void TutorialScreenOut()
    {
        tutorialScreen.SetActive(false);
    }

    public void MoveNextPosition(Vector3 pos)
    {
        hand.MoveToNextLetter(pos);
    }

    public void ToDefaultPosition()
    {
        hand.ToDefaultPos();
    }

    public void MoveToNextButtonPosition()
    {
        hand.MoveToPositionOfNextButton();
    }

    public void MoveToHintPos()
    {
        tutorialStage7 = false;
        hand.MoveToHint(hint2Button.position);
    }

    public void MoveToThirdHintPos()
    {
        hand.MoveToSecondHint(hint3Button.position);
    }
}
