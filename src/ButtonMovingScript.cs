/*
 * Runs a two-word letter puzzle: the player taps letter stones to fill two rows of slots, taps
 * filled slots to send stones back, and spends hint points to place, check or finish letters. The
 * static lists firstWord and secondWord hold the state of each slot as an index into letters, with
 * -1 for empty and -2 for a slot locked by a hint, and the static FIRST and SECOND arrays flag
 * which slots are filled. FindNextPosition turns those flags into nextPosition, a single index
 * that covers the first row and then continues into the second, and each add or remove path calls
 * it so the next tap lands in the first free slot. IsSolved rebuilds both words from that state,
 * compares them with LevelControllerScript's names and triggers the win or wrong-answer feedback,
 * while SolveAll starts the AddNextLetter coroutine to fill the remaining slots one stone at a
 * time. Many paths also move a tutorial forward by reading and clearing GameControllerScript's
 * tutorialStage flags and moving its hand pointer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// levelController must be assigned, because IsSolved and AddNextLetter read its isDaily and
/// _iDailyProgress, and SolveAll also needs a LevelControllerScript on this same GameObject. The
/// static word state is shared by every instance.
/// </summary>
public class ButtonMovingScript : MonoBehaviour
{
    /// <summary>
    /// Slot anchors for the first word: index i is the target for firstName[i], so the array needs
    /// at least firstName.Length entries.
    /// </summary>
    public GameObject[] firstRow;

    /// <summary>
    /// Slot anchors for the second word, indexed from 0 within that row, matching secondName.
    /// </summary>
    public GameObject[] secondRow;

    /// <summary>
    /// Cloned by AddOneLetter for each hint-placed letter, so its hierarchy needs an
    /// InstantiatedLetterScript, a tk2dTextMesh and a tk2dSlicedSprite.
    /// </summary>
    public GameObject LetterPrefab;

    public LevelControllerScript levelController;

    /// <summary>
    /// Holds the copies spawned by AddOneLetter, and MoveAllToStarter destroys them and clears the
    /// list.
    /// </summary>
    [HideInInspector]
    public List<GameObject> instentiatedObjects = new List<GameObject>();

    /// <summary>
    /// Tray stones. A stone's index here is the value that firstWord and secondWord store, and
    /// SetGameObject takes it from the object name, so "Letter1" maps to index 0.
    /// </summary>
    public ButtonControllerScript[] letters = new ButtonControllerScript[12];

    /// <summary>
    /// Per-slot state of the first word: 0 or more is the letters index of the stone in the slot,
    /// -1 is empty and -2 is locked by a hint, which IsSolved reads as the correct letter from
    /// firstName. Loops index firstName and firstRow with the same i, so Count cannot be larger
    /// than firstName.Length.
    /// </summary>
    public static List<int> firstWord;

    /// <summary>
    /// Same encoding as firstWord, for the second word.
    /// </summary>
    public static List<int> secondWord;

    /// <summary>
    /// Filled flag for each first-row slot and the only input FindNextPosition reads. Its Length is
    /// also the offset where second-row positions begin, so it must equal firstName.Length.
    /// </summary>
    public static bool[] FIRST;

    /// <summary>
    /// Filled flag for each second-row slot. Locked -2 slots keep true here, so FindNextPosition
    /// skips them.
    /// </summary>
    public static bool[] SECOND;

    /// <summary>
    /// Step counter for RoundTwoProgress. From 1 it alternates between a wrong stone and the right
    /// stone, and at 5 the stage ends. Because it is static, it keeps its value across scene loads.
    /// </summary>
    public static int TUTORIAL_SECOND_ROUND_PROGRESS = 1;

    private Vector3 endPoint;

    private float yAxis;

    private float xAxis;

    private float zAxis;

    private bool moving;

    private int letterId;

    private int currentlyActive;

    private int timer;

    private bool removing;

    private bool isActive;

    private int firstNameCount;

    private int secondNameCount;

    /// <summary>
    /// Index in letters that the tutorial hand points at. MoveHandToNextPos and RoundTwoProgress
    /// set it, and SetGameObject uses it to refuse any other stone in some stages.
    /// </summary>
    private int idOfHandPosition;

    /// <summary>
    /// Combined slot index set by FindNextPosition: 0 to FIRST.Length - 1 is the first row, higher
    /// values continue into the second row, and FIRST.Length + SECOND.Length means both rows are
    /// full.
    /// </summary>
    private int nextPosition;

    /// <summary>
    /// Set by IsSolved and AddNextLetter. While it is true, RemoveLastStone and
    /// RemoveLastStoneSecondRow ignore taps.
    /// </summary>
    public static bool IS_SOLVED;

    /// <summary>
    /// True while AddNextLetter fills slots, and the remove handlers refuse taps during that time.
    /// </summary>
    public static bool SOLVE_ALL_STARTED;

    private bool isSelected;

    /// <summary>
    /// Stays true until 0.4 s after AddNextLetter has given its result, which is longer than
    /// SOLVE_ALL_STARTED, and makes SetGameObject ignore stone taps.
    /// </summary>
    private bool _isRunningSolving;

    /// <summary>
    /// Seconds the timer has spent at zero, which Update uses to delay the time-out drop by about
    /// one second.
    /// </summary>
    private float counter;

    /// <summary>
    /// Armed by Update while the timer is above zero, so the time-out drop happens once each time
    /// the timer runs down.
    /// </summary>
    private bool _ready;

    /// <summary>
    /// Tap handler for a stone. It gets the stone index from the name, applies the tutorial gates,
    /// then moves the stone to the first free slot and records it in the word state before checking
    /// for a solution. Example: with a four-letter firstName and nextPosition 6, the target is
    /// secondRow[2] and secondWord[2] receives the index.
    /// </summary>
    private void SetGameObject(tk2dUIItem item)
    {

        string itemName = item.name;

        // The name must be "Letter" followed by a 1-based number. int.Parse throws on anything
        // else, and the parsed value minus 1 indexes letters.
        itemName = itemName.Replace("Letter", string.Empty);
        letterId = int.Parse(itemName) - 1;

        // Tutorial gates: each early return blocks the tap for one combination of stage flags.
        // Here nextPosition still holds the value from the last FindNextPosition call.
        if (GameControllerScript.Instance.tutorial)
        {


            print("next pos " + nextPosition + " first name length " + (LevelControllerScript.firstName.Length - 1) + " letterid " + letterId + " id of hand position " + idOfHandPosition);
            // When the last first-row slot is next during stage 2, only the stone at
            // idOfHandPosition, the one MoveHandToNextPos pointed at, is accepted.
            if (nextPosition == LevelControllerScript.firstName.Length - 1 && GameControllerScript.Instance.tutorialStage2 && letterId != idOfHandPosition && GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }


            if (!GameControllerScript.Instance.tutorialStage2 && !GameControllerScript.Instance.tutorialStage1 && nextPosition != LevelControllerScript.firstName.Length - 1 && !GameControllerScript.Instance.tutorialStage3 && GameControllerScript.Instance.tutorialStage4 && GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }

            if (GameControllerScript.Instance.tutorialStage5 && !GameControllerScript.Instance.tutorialStage1 && !GameControllerScript.Instance.tutorialStage2 && !GameControllerScript.Instance.tutorialStage3 && !GameControllerScript.Instance.tutorialStage4 && GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }

            // In the second-round stage, taps on any stone other than the one the hand points at
            // are ignored.
            if (!GameControllerScript.Instance.tutorialStage5 && !GameControllerScript.Instance.tutorialStage1 && !GameControllerScript.Instance.tutorialStage2 && !GameControllerScript.Instance.tutorialStage3 && !GameControllerScript.Instance.tutorialStage4 && letterId != idOfHandPosition && GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }

            if (!GameControllerScript.Instance.tutorialStage5 && !GameControllerScript.Instance.tutorialStage1 && !GameControllerScript.Instance.tutorialStage2 && !GameControllerScript.Instance.tutorialStage3 && !GameControllerScript.Instance.tutorialStage4 && !GameControllerScript.Instance.tutorialStage7 && !GameControllerScript.Instance.tutorialStage6 && !GameControllerScript.Instance.tutorialStage8 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }

            // In stage 1, before the last slot, a stone whose first character differs from the
            // letter needed at nextPosition is refused.
            if (GameControllerScript.Instance.tutorialStage1 && letters[letterId].GetComponentInChildren<tk2dTextMesh>().text[0] != LevelControllerScript.firstName[nextPosition] && nextPosition < LevelControllerScript.firstName.Length - 1 && GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage9)
            {
                return;
            }



            print(6);
        }



        // No taps are taken while AddNextLetter is still placing stones or in its 0.4 s tail.
        if (_isRunningSolving)
        {
            return;
        }
        #region nextPos
        // Refreshes nextPosition so that RoundTwoProgress and the target choice below see the
        // current first free slot.
        FindNextPosition();
        #endregion


        // During the second-round stage, the tutorial hand moves on before the stone's own
        // CanBeClicked check.
        if (!GameControllerScript.Instance.tutorialStage5 && !GameControllerScript.Instance.tutorialStage1 && !GameControllerScript.Instance.tutorialStage2 && !GameControllerScript.Instance.tutorialStage3 && !GameControllerScript.Instance.tutorialStage4 && GameControllerScript.Instance.tutorialStage6)
        {
            RoundTwoProgress();
        }



        // The stone can refuse the tap through CanBeClicked, and then nothing is placed.
        if (!letters[letterId].CanBeClicked())
        {
            return;
        }




        // Picks the target anchor from the combined index. Once both rows are full, the tap does
        // nothing more.
        if (nextPosition < LevelControllerScript.firstName.Length)
        {
            endPoint = firstRow[nextPosition].transform.position;
        }
        else if (nextPosition < LevelControllerScript.firstName.Length + LevelControllerScript.secondName.Length)
        {
            endPoint = secondRow[nextPosition - LevelControllerScript.firstName.Length].transform.position;
        }
        else
        {
            return;
        }

        // A stone already recorded in either word is not moved again.
        if (!firstWord.Contains(letterId) && !secondWord.Contains(letterId))
        {
            letters[letterId].MoveToPosition(endPoint);
        }


        // Second-row indices are offset by FIRST.Length. That offset must equal firstName.Length
        // so the row chosen above and the index written here agree.
        if (nextPosition >= LevelControllerScript.firstName.Length)
        {




            secondWord[nextPosition - FIRST.Length] = letterId;

            SECOND[nextPosition - FIRST.Length] = true;

            
        }
        else
        {
            
            firstWord[nextPosition] = letterId;

            FIRST[nextPosition] = true;
            // This runs before the FindNextPosition below, so MoveHandToNextPos still sees
            // nextPosition on the slot just filled and aims at nextPosition + 1.
            if (GameControllerScript.Instance.tutorialStage1)
                MoveHandToNextPos();


        }

        LevelControllerScript.AddedLetter = true;


        // Moves nextPosition past the slot just filled, so the next tap goes to the following free
        // slot.
        FindNextPosition();

        // IsSolved updates IS_SOLVED from the current state, and the block below reads it.
        IsSolved();

        if (IS_SOLVED)
        {
            AudioControllerScript.Instance.PlayRocksFallDown();
            for (int i = 0; i < letters.Length; i++)
            {
                letters[i].MoveDown();

            }




        }

        letters[letterId].GetComponent<Animator>().SetTrigger("Down");








    }

    public void MoveGameObjectBack()
    {
        moving = false;

    }

    /// <summary>
    /// Tap handler for a first-row slot. After the tutorial and state gates, it sends the stone in
    /// that slot back to the tray and marks the slot free. Empty and hint-locked slots are left as
    /// they are.
    /// </summary>
    public void RemoveLastStone(tk2dUIItem item)
    {
        // Compares the 1-based slot number from the name with firstName.Length, so stage 3 refuses
        // taps on first-row slots.
        if (GameControllerScript.Instance.tutorialStage3 && int.Parse(item.name) < LevelControllerScript.firstName.Length)
        {
            return;
        }

        if (!GameControllerScript.Instance.tutorialStage5 && GameControllerScript.Instance.tutorialStage6)
        {
            return;
        }

        if (!GameControllerScript.Instance.tutorialStage6 && GameControllerScript.Instance.tutorialStage7)
        {
            return;
        }

        if (!GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage8)
        {
            return;
        }







        // Taps are ignored once the timer is at zero, while SolveAll is filling, and after
        // solving.
        if (GameControllerScript.Instance.timer == 0)
        {
            return;
        }
        if (SOLVE_ALL_STARTED)
        {
            return;
        }

        if (IS_SOLVED)
        {
            return;
        }

        // Any removal clears the wrong-answer display, since the words are about to change.
        if (GameControllerScript.Instance.wrongAnswerIn)
        {
            GameControllerScript.Instance.WrongAnswerOut();
        }





        int slotId;
        // Turns the 1-based name into a 0-based index. If parsing fails, TryParse leaves slotId at
        // 0, so slot 0 is used.
        bool isInt = int.TryParse(item.gameObject.name, out slotId);

        if (isInt)
        {
            slotId--;
        }



        // -2 slots are skipped so that hint-locked letters stay in place.
        if (FIRST[slotId])
        {   
            if (firstWord[slotId] != -2)
            {



                // CanBeRemoved lets the stone refuse, and then the slot stays filled.
                if (letters[firstWord[slotId]].CanBeRemoved())
                {
                    letters[firstWord[slotId]].MoveToStarter();

                    // FIRST is cleared before FindNextPosition, which reads only the flags, so the
                    // freed slot becomes nextPosition if it is the lowest free one. firstWord is
                    // reset afterwards.
                    FIRST[slotId] = false;
                    
                    FindNextPosition();
                    firstWord[slotId] = -1;
                    AudioControllerScript.Instance.PlayRemoving();



                }
                
            }
        }

        // This runs whether or not a stone was removed. If the freed slot was the last first-row
        // slot, FindNextPosition has put nextPosition there, so MoveHandToNextPos then closes
        // stage 1.
        if (GameControllerScript.Instance.tutorialStage2)
        {
            GameControllerScript.Instance.tutorialStage2 = false;
            MoveHandToNextPos();
        }
        
    }

    /// <summary>
    /// Cheapest hint. It charges _iCost1 and fills one slot, scanning the first row and then the
    /// second for the first slot that is not locked and is empty or holds the wrong letter. A grey
    /// copy of the needed letter is spawned at the tapped button and sent to the slot, the slot is
    /// locked at -2, and a matching tray stone is dropped out of play.
    /// </summary>
    public void AddOneLetter(tk2dUIItem item)
    {

        if (!GameControllerScript.Instance.tutorialStage5 && GameControllerScript.Instance.tutorialStage6)
        {
            return;
        }
        // Leaving stage 5 moves the second-round hand on before any cost or timer check.
        if (GameControllerScript.Instance.tutorialStage5)
        {
            GameControllerScript.Instance.tutorialStage5 = false;
            RoundTwoProgress();
        }





        if (GameControllerScript.Instance.hintCount < HintButtonsController._iCost1)
        {
            return;
        }
        if (GameControllerScript.Instance.timer == 0)
        {
            return;
        }

        if (!GameControllerScript.Instance.tutorialStage7 && GameControllerScript.Instance.tutorialStage8)
        {
            return;
        }

        if (!GameControllerScript.Instance.tutorialStage8 && GameControllerScript.Instance.tutorialStage9)
        {
            return;
        }


        // The cost is taken before the search, so it is spent even when every slot is already
        // correct.
        AudioControllerScript.Instance.PlayUseHint1Sound();
        GameControllerScript.Instance.hintCount -= HintButtonsController._iCost1;
        GameControllerScript.Instance.SetHint();
        GameControllerScript.Instance.SaveHints();




        for (int i = 0; i < firstWord.Count; i++)
        {
            if (firstWord[i] != -2)
            {
                // A slot needs help when it is empty or when its stone's text differs from the
                // letter of firstName at that position.
                if (firstWord[i] == -1 || letters[firstWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.firstName[i].ToString())
                {
                    for (int j = 0; j < letters.Length; j++)
                    {
                        if (letters[j].GetComponentInChildren<tk2dTextMesh>().text == LevelControllerScript.firstName[i].ToString())
                        {

                            // The copy starts at the hint button. Parenting it, zeroing its local
                            // position and unparenting it pins it to the button's world position
                            // before the scale is set.
                            GameObject newGO = Instantiate(LetterPrefab, item.transform.position, Quaternion.identity);
                            newGO.GetComponentInChildren<tk2dTextMesh>().text = LevelControllerScript.firstName[i].ToString();
                            newGO.transform.parent = item.transform;
                            newGO.transform.localPosition = Vector3.zero;
                            newGO.transform.parent = null;
                            newGO.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
                            newGO.GetComponentInChildren<tk2dSlicedSprite>().color = new Color32(106, 116, 118, 255);



                            Vector3 pos = firstRow[i].transform.position;
                            Quaternion rotation = firstRow[i].transform.localRotation;



                            // A wrong stone in the slot goes back to the tray first. The slot is
                            // then flagged and locked so that FindNextPosition and the remove
                            // handlers skip it.
                            if (firstWord[i] > -1)
                                letters[firstWord[i]].MoveToStarter();
                            
                                FIRST[i] = true;
                                firstWord[i] = -2;
                            

                            pos.z = -1.3f;
                            newGO.GetComponent<InstantiatedLetterScript>().MoveToPosition(pos, rotation);
                            instentiatedObjects.Add(newGO);




                            // The loop stops at the first matching stone that is still in the
                            // tray, and that stone is dropped out of play.
                            if (letters[j].IsInStarter())
                            {
                                letters[j].MoveDown();
                                break;
                            }

                        }
                    }

                    // Rechecks the words at once, and the return limits the hint to this one slot.
                    IsSolved();
                    return;



                }
            }



        }


        // Reached only when every first-row slot is locked or already correct. The second row gets
        // the same steps, with a 0.74 scale for the copy.
        for (int i = 0; i < secondWord.Count; i++)
        {
            if (secondWord[i] != -2)
            {
                if (secondWord[i] == -1 || letters[secondWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.secondName[i].ToString())
                {



                    for (int j = 0; j < letters.Length; j++)
                    {
                        if (letters[j].GetComponentInChildren<tk2dTextMesh>().text == LevelControllerScript.secondName[i].ToString())
                        {

                            GameObject newGO = Instantiate(LetterPrefab, item.transform.position, Quaternion.identity);
                            newGO.GetComponentInChildren<tk2dTextMesh>().text = LevelControllerScript.secondName[i].ToString();
                            newGO.transform.parent = item.transform;
                            newGO.transform.localPosition = Vector3.zero;
                            newGO.transform.parent = null;
                            newGO.transform.localScale = new Vector3(0.74f, 0.74f, 1f);
                            newGO.GetComponentInChildren<tk2dSlicedSprite>().color = new Color32(106, 116, 118, 255);


                            Vector3 pos = secondRow[i].transform.position;
                            Quaternion rotation = secondRow[i].transform.localRotation;



                            if (secondWord[i] > -1)
                                letters[secondWord[i]].MoveToStarter();
                            
                                SECOND[i] = true;
                                secondWord[i] = -2;
                            
                            pos.z = -1.3f;
                            newGO.GetComponent<InstantiatedLetterScript>().MoveToPosition(pos, rotation);
                            instentiatedObjects.Add(newGO);

                            if (letters[j].IsInStarter())
                            {
                                letters[j].MoveDown();
                                break;
                            }




                        }
                    }
                    
                    IsSolved();
                    return;

                }
            }

        }

    }

    /// <summary>
    /// Second hint. It charges _iCost2, sends each placed stone that does not match its slot's
    /// letter back to the tray, and locks each matching one by greying it and setting its entry to
    /// -2. Example: for "ANNA" with stones A, E, empty, A, slot 1 is freed, slots 0 and 3 are
    /// locked, and the locked sound plays because at least one slot was locked.
    /// </summary>
    public void RemoveWrongLetter()
    {
        if (GameControllerScript.Instance.tutorialStage5 || GameControllerScript.Instance.tutorialStage6)
        {
            return;
        }
        if (GameControllerScript.Instance.hintCount < HintButtonsController._iCost2)
        {
            return;
        }

        // Stage 8 is cleared and the hand moved before the timer check, so this happens even if
        // the hint is then refused for time.
        if (GameControllerScript.Instance.tutorialStage8)
        {
            GameControllerScript.Instance.tutorialStage8 = false;
            GameControllerScript.Instance.MoveToThirdHintPos();
        }

        if (GameControllerScript.Instance.timer == 0)
        {
            return;
        }


        AudioControllerScript.Instance.PlayUseHint2Sound();
        GameControllerScript.Instance.hintCount -= HintButtonsController._iCost2;
        GameControllerScript.Instance.SetHint();
        GameControllerScript.Instance.SaveHints();

        bool onePositionProgress = false;

        if (GameControllerScript.Instance.wrongAnswerIn)
        {
            GameControllerScript.Instance.WrongAnswerOut();
        }

        for (int i = 0; i < firstWord.Count; i++)
        {
            // Only real stones are checked. Empty -1 and locked -2 entries are skipped, so a lock
            // is never undone here.
            if (firstWord[i] > -1)
            {
                if (letters[firstWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.firstName[i].ToString())
                {
                    letters[firstWord[i]].MoveToStarter();
                    FIRST[i] = false;
                    FindNextPosition();
                    firstWord[i] = -1;
                }
                else
                {
                    letters[firstWord[i]].GetComponentInChildren<tk2dSlicedSprite>().color = new Color32(106, 116, 118, 255);

                    // The FIRST flag stays true, so the locked slot still counts as filled.
                    firstWord[i] = -2;
                    onePositionProgress = true;
                }
            }


        }



        for (int i = 0; i < secondWord.Count; i++)
        {
            if (secondWord[i] > -1)
            {
                if (letters[secondWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.secondName[i].ToString())
                {
                    letters[secondWord[i]].MoveToStarter();
                    SECOND[i] = false;
                    FindNextPosition();
                    secondWord[i] = -1;
                }
                else
                {
                    letters[secondWord[i]].GetComponentInChildren<tk2dSlicedSprite>().color = new Color32(106, 116, 118, 255);

                    secondWord[i] = -2;
                    onePositionProgress = true;
                }
            }


        }

        if (onePositionProgress)
        {
            AudioControllerScript.Instance.PlayLockedSound();
        }


        // Final refresh after both rows. The per-slot calls above already left nextPosition on the
        // lowest freed slot.
        FindNextPosition();
    }

    /// <summary>
    /// Tap handler for a second-row slot. It has the same timer, solve and wrong-answer gates as
    /// RemoveLastStone but no tutorial gates. The slot's name is its second-row index plus 10: name
    /// "10" gives slotId 9 and index 0.
    /// </summary>
    public void RemoveLastStoneSecondRow(tk2dUIItem item)
    {
        if (GameControllerScript.Instance.timer == 0)
        {
            return;
        }
        if (SOLVE_ALL_STARTED)
        {
            return;
        }

        if (IS_SOLVED)
        {
            return;
        }

        if (GameControllerScript.Instance.wrongAnswerIn)
        {
            GameControllerScript.Instance.WrongAnswerOut();
        }
        int slotId;

        bool isInt = int.TryParse(item.gameObject.name, out slotId);

        if (isInt)
        {
            slotId--;
        }

        print(slotId);

        if (SECOND[slotId - 9])
        {
            print("index" + secondWord[slotId - 9]);
            // Locked -2 slots stay. Any other filled slot has its stone returned and is freed,
            // flag first and then index.
            if (secondWord[slotId - 9] != -2)
            {

                letters[secondWord[slotId - 9]].MoveToStarter();
                SECOND[slotId - 9] = false;
                FindNextPosition();
                secondWord[slotId - 9] = -1;
                AudioControllerScript.Instance.PlayRemoving();
            }
        }
    }

    /// <summary>
    /// Rebuilds both words from the slot state, using the stone's text for entries of 0 or more,
    /// the expected letter for -2, and nothing for -1. A full match marks the puzzle solved, stops
    /// the timer, drops all stones and hands out the round result; otherwise a wrong answer is
    /// signalled only when both rebuilt words reach full length. Example: "ANNA" with entries 2,
    /// -2, -1, 5 gives three characters, so no wrong answer is shown.
    /// </summary>
    public void IsSolved()
    {
        string firstNameCurrent = string.Empty;
        string secondNameCurrent = string.Empty;



        ////first name


        for (int i = 0; i < firstWord.Count; i++)
        {
            if (firstWord[i] > -1)
            {
                firstNameCurrent += letters[firstWord[i]].GetComponentInChildren<tk2dTextMesh>().text;
            }

            if (firstWord[i] == -2)
            {
                firstNameCurrent += LevelControllerScript.firstName[i];
            }


        }

        ////second name
        for (int i = 0; i < secondWord.Count; i++)
        {
            if (secondWord[i] > -1)
            {
                secondNameCurrent += letters[secondWord[i]].GetComponentInChildren<tk2dTextMesh>().text;
            }


            if (secondWord[i] == -2)
            {
                secondNameCurrent += LevelControllerScript.secondName[i];
            }


        }
        print(firstNameCurrent + "   " + secondNameCurrent);
        if (firstNameCurrent == LevelControllerScript.firstName && secondNameCurrent == LevelControllerScript.secondName)
        {
            IS_SOLVED = true;
            if (GameControllerScript.Instance.wrongAnswerIn)
            {
                GameControllerScript.Instance.WrongAnswerOut();
            }
            GameControllerScript.Instance.timerRunning = false;
            AudioControllerScript.Instance.PlayRocksFallDown();
            for (int i = 0; i < letters.Length; i++)
            {
                letters[i].MoveDown();

            }
            // In daily mode, rounds 1 to 5 get their round-specific call only when currentRound is
            // above _iDailyProgress. Any other round, or a round not above the stored progress,
            // gets the plain CorrectAnswerIn().
            if (levelController.isDaily)
            {
                print(LevelControllerScript.currentRound + "  " + levelController._iDailyProgress);
                if (LevelControllerScript.currentRound == 1 && LevelControllerScript.currentRound > levelController._iDailyProgress)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(1);
                    GameControllerScript.Instance.canInstantiateHints = true;

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
                else if (LevelControllerScript.currentRound == 2 && LevelControllerScript.currentRound > levelController._iDailyProgress)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(2);
                    GameControllerScript.Instance.canInstantiateHints = true;

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
                else if (LevelControllerScript.currentRound == 3 && LevelControllerScript.currentRound > levelController._iDailyProgress)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(3);
                    GameControllerScript.Instance.canInstantiateHints = true;

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
                else if (LevelControllerScript.currentRound == 4 && LevelControllerScript.currentRound > levelController._iDailyProgress)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(4);
                    GameControllerScript.Instance.canInstantiateHints = true;

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
                else if (LevelControllerScript.currentRound == 5 && LevelControllerScript.currentRound > levelController._iDailyProgress)
                {
                    GameControllerScript.Instance.CompletedIn(5);
                    GameControllerScript.Instance.canInstantiateHints = true;

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
                else
                {
                    GameControllerScript.Instance.CorrectAnswerIn();

                    AudioControllerScript.Instance.PlaySmallApplauz();
                }
            }
            else
            {
                // Outside daily mode, round 1 needs the tutorial and an active hint1, while rounds
                // 2 and 4 need hint2 or hint3 active. Round 5 always calls CompletedIn, with 2
                // when the star is active, and every other case calls CorrectAnswerIn().
                if (GameControllerScript.Instance.tutorial && LevelControllerScript.currentRound == 1 && GameControllerScript.Instance.hint1.gameObject.activeSelf)
                {
                    GameControllerScript.Instance.canInstantiateHints = true;
                    GameControllerScript.Instance.CorrectAnswerIn(40);
                    AudioControllerScript.Instance.PlaySmallApplauz();


                }
                else if (LevelControllerScript.currentRound == 2 && GameControllerScript.Instance.hint2.gameObject.activeSelf)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(3);
                    GameControllerScript.Instance.canInstantiateHints = true;
                    AudioControllerScript.Instance.PlaySmallApplauz();

                }

                else if (LevelControllerScript.currentRound == 4 && GameControllerScript.Instance.hint3.gameObject.activeSelf)
                {
                    GameControllerScript.Instance.CorrectAnswerIn(6);
                    GameControllerScript.Instance.canInstantiateHints = true;
                    AudioControllerScript.Instance.PlaySmallApplauz();

                }
                else if (LevelControllerScript.currentRound == 5)
                {
                    AudioControllerScript.Instance.PlayBigApplauz();
                    if (GameControllerScript.Instance.star.gameObject.activeSelf)
                    {
                        GameControllerScript.Instance.CompletedIn(2);


                    }
                    else
                    {
                        GameControllerScript.Instance.CompletedIn();

                    }
                }
                else
                {
                    GameControllerScript.Instance.CorrectAnswerIn();


                    AudioControllerScript.Instance.PlaySmallApplauz();
                }

                // Solving during stage 3 clears stages 1 and 2 and moves the tutorial pointer to
                // the next button.
                if (GameControllerScript.Instance.tutorialStage3)
                {


                    GameControllerScript.Instance.tutorialStage1 = false;
                    GameControllerScript.Instance.tutorialStage2 = false;
                    MoveToNextButton();


                }
            }
        }
        else
        {
            IS_SOLVED = false;
            // Only a fully filled board that is wrong counts as a wrong answer, and a partly
            // filled board stays silent. The length test counts characters, so it relies on each
            // stone showing one character.
            if (firstNameCurrent.Length == LevelControllerScript.firstName.Length && secondNameCurrent.Length == LevelControllerScript.secondName.Length)
            {
                if (!GameControllerScript.Instance.wrongAnswerIn)
                {
                    GameControllerScript.Instance.WrongAnswerIn();
                }

                AudioControllerScript.Instance.PlayWrongAnswer();
                // In stage 2 the wrong answer opens the tutorial screen and points the hand at the
                // last first-row slot. Removing the stone there then ends stage 2 in
                // RemoveLastStone.
                if (GameControllerScript.Instance.tutorialStage2)
                {
                    GameControllerScript.Instance.TutorialScreenIn(LanguageControllerScript.Instance.GetTutorialStage2(), LanguageControllerScript.Instance.GetTutorialStage2Inside());
                    GameControllerScript.Instance.MoveNextPosition(firstRow[LevelControllerScript.firstName.Length - 1].transform.position);
                }

            }
        }
    }



    /// <summary>
    /// Full reset: destroys the hint copies, returns every stone to the tray and sets every slot to
    /// empty, -2 locks included. It then points nextPosition back at the first slot.
    /// </summary>
    public void MoveAllToStarter()
    {

        foreach (GameObject gameObject in instentiatedObjects)
        {


            Destroy(gameObject);

        }
        instentiatedObjects.Clear();


        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].MoveToStarter();
        }
        for (int i = 0; i < firstWord.Count; i++)
        {
            firstWord[i] = -1;
        }
        for (int i = 0; i < secondWord.Count; i++)
        {
            secondWord[i] = -1;

        }

        for (int i = 0; i < FIRST.Length; i++)
        {
            FIRST[i] = false;
        }
        for (int i = 0; i < SECOND.Length; i++)
        {
            SECOND[i] = false;
        }

        FindNextPosition();
    }

    /// <summary>
    /// Third hint. It charges _iCost3, turns off the hint UI on this object's
    /// LevelControllerScript, blocks interaction, sends wrong stones back to the tray and starts
    /// AddNextLetter. Correct stones and -2 locks are kept, and only the gaps are filled.
    /// </summary>
    public void SolveAll()
    {

        if (GameControllerScript.Instance.tutorialStage8 || GameControllerScript.Instance.tutorialStage7 || GameControllerScript.Instance.tutorialStage6 || GameControllerScript.Instance.tutorialStage5)
        {
            return;
        }
        // Stage 9 is cleared before the cost and timer checks.
        if (GameControllerScript.Instance.tutorialStage9)
        {
            GameControllerScript.Instance.tutorialStage9 = false;
            GameControllerScript.Instance.ToDefaultPosition();
        }

        if (GameControllerScript.Instance.hintCount < HintButtonsController._iCost3)
        {
            return;
        }
        if (GameControllerScript.Instance.timer == 0)
        {
            return;
        }

        if (GameControllerScript.Instance.wrongAnswerIn)
        {
            GameControllerScript.Instance.WrongAnswerOut();
        }

        GameControllerScript.Instance.hintCount -= HintButtonsController._iCost3;
        GameControllerScript.Instance.SetHint();
        GameControllerScript.Instance.SaveHints();

        this.GetComponent<LevelControllerScript>().HintOff();
        AudioControllerScript.Instance.PlayUseHint3Sound();

        // CAN_INTERACT is cleared here and again in AddNextLetter, and only the coroutine sets it
        // back.
        LevelControllerScript.CAN_INTERACT = false;

        for (int i = 0; i < firstWord.Count; i++)
        {
            if (firstWord[i] > -1)
            {
                if (letters[firstWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.firstName[i].ToString())
                {
                    letters[firstWord[i]].MoveToStarter();

                    FIRST[i] = false;
                    FindNextPosition();
                    firstWord[i] = -1;
                }
            }
        }


        for (int i = 0; i < secondWord.Count; i++)
        {
            if (secondWord[i] > -1)
            {
                if (letters[secondWord[i]].GetComponentInChildren<tk2dTextMesh>().text != LevelControllerScript.secondName[i].ToString())
                {
                    letters[secondWord[i]].MoveToStarter();

                    SECOND[i] = false;
                    FindNextPosition();
                    secondWord[i] = -1;
                }
            }
        }

        // nextPosition must be on the lowest free slot before the coroutine starts, because
        // AddNextLetter fills slots in order from there.
        FindNextPosition();

        StartCoroutine(AddNextLetter());

    }

    /// <summary>
    /// Coroutine that walks both rows. At each index equal to nextPosition it finds a tray stone
    /// with the needed letter, moves it into the slot, records it, calls FindNextPosition and waits
    /// 0.2 s. Filled slots are jumped over: with a five-letter first word and slots 0 and 3 filled,
    /// nextPosition goes 1, 2, 4. If no tray stone matches, nextPosition stops and later indices in
    /// that row never match. Then the puzzle is marked solved and rewarded without calling
    /// IsSolved.
    /// </summary>
    IEnumerator AddNextLetter()
    {


        SOLVE_ALL_STARTED = true;
        LevelControllerScript.CAN_INTERACT = false;
        _isRunningSolving = true;

        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < LevelControllerScript.firstName.Length; i++)
        {
            if (i == nextPosition)
            {

                for (int j = 0; j < letters.Length; j++)
                {
                    // A stone counts as in the tray when its local position is within 1 unit of
                    // starterPosition's local position.
                    if (Vector2.Distance(letters[j].transform.localPosition, letters[j].starterPosition.localPosition) < 1f)
                    {
                        if (letters[j].GetComponentInChildren<tk2dTextMesh>().text ==
                        LevelControllerScript.firstName[nextPosition].ToString())
                        {
                            // Resetting "Up" before setting "Down" clears a pending Up trigger, so
                            // it cannot fire after the Down animation.
                            letters[j].GetComponent<Animator>().ResetTrigger("Up");
                            letters[j].GetComponent<Animator>().SetTrigger("Down");

                            letters[j].MoveToPosition(firstRow[nextPosition].transform.position);

                            FIRST[nextPosition] = true;

                            firstWord[nextPosition] = j;
                            FindNextPosition();

                            yield return new WaitForSeconds(0.2f);

                            // The break ends the search for this slot, and the outer loop only
                            // matches again at the new nextPosition.
                            break;
                        }
                    }
                }


            }
        }

        for (int i = 0; i < LevelControllerScript.secondName.Length; i++)
        {
            // The second-row pass compares i with nextPosition minus firstName.Length, so it
            // starts placing only once the first row is full.
            if (i == nextPosition - LevelControllerScript.firstName.Length)
            {

                for (int j = 0; j < letters.Length; j++)
                {
                    if (Vector2.Distance(letters[j].transform.localPosition, letters[j].starterPosition.localPosition) < 1f)
                    {
                        if (letters[j].GetComponentInChildren<tk2dTextMesh>().text ==
                        LevelControllerScript.secondName[nextPosition - LevelControllerScript.firstName.Length].ToString())
                        {
                            letters[j].GetComponent<Animator>().ResetTrigger("Up");
                            letters[j].GetComponent<Animator>().SetTrigger("Down");

                            letters[j].MoveToPosition(secondRow[nextPosition - LevelControllerScript.firstName.Length].transform.position);



                            // The offset uses FIRST.Length, which equals firstName.Length under
                            // the rule noted on FIRST.
                            SECOND[nextPosition - FIRST.Length] = true;
                            secondWord[nextPosition - FIRST.Length] = j;
                            FindNextPosition();

                            yield return new WaitForSeconds(0.2f);
                            break;
                        }
                    }
                }


            }
        }


        // Set without comparing the words.
        IS_SOLVED = true;
        SOLVE_ALL_STARTED = false;
        GameControllerScript.Instance.timerRunning = false;
        AudioControllerScript.Instance.PlayRocksFallDown();
        for (int i = 0; i < letters.Length; i++)
        {
            letters[i].MoveDown();

        }
        LevelControllerScript.CAN_INTERACT = true;

        if (levelController.isDaily)
        {
            print(LevelControllerScript.currentRound + "  " + levelController._iDailyProgress);
            if (LevelControllerScript.currentRound == 1 && LevelControllerScript.currentRound > levelController._iDailyProgress)
            {
                GameControllerScript.Instance.CorrectAnswerIn(1);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
            else if (LevelControllerScript.currentRound == 2 && LevelControllerScript.currentRound > levelController._iDailyProgress)
            {
                GameControllerScript.Instance.CorrectAnswerIn(2);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
            else if (LevelControllerScript.currentRound == 3 && LevelControllerScript.currentRound > levelController._iDailyProgress)
            {
                GameControllerScript.Instance.CorrectAnswerIn(3);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
            else if (LevelControllerScript.currentRound == 4 && LevelControllerScript.currentRound > levelController._iDailyProgress)
            {
                GameControllerScript.Instance.CorrectAnswerIn(4);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
            else if (LevelControllerScript.currentRound == 5 && LevelControllerScript.currentRound > levelController._iDailyProgress)
            {
                GameControllerScript.Instance.CompletedIn(5);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
            else
            {
                GameControllerScript.Instance.CorrectAnswerIn();
                AudioControllerScript.Instance.PlaySmallApplauz();
            }
        }
        else
        {
            // Unlike IsSolved, the tutorial round 1 reward here does not need hint1 to be active.
            if (GameControllerScript.Instance.tutorial && LevelControllerScript.currentRound == 1)
            {
                GameControllerScript.Instance.canInstantiateHints = true;
                GameControllerScript.Instance.CorrectAnswerIn(40);
                AudioControllerScript.Instance.PlaySmallApplauz();


            }
            else if (LevelControllerScript.currentRound == 2 && GameControllerScript.Instance.hint2.gameObject.activeSelf)
            {
                GameControllerScript.Instance.CorrectAnswerIn(3);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();

            }

            else if (LevelControllerScript.currentRound == 4 && GameControllerScript.Instance.hint3.gameObject.activeSelf)
            {
                GameControllerScript.Instance.CorrectAnswerIn(6);
                GameControllerScript.Instance.canInstantiateHints = true;
                AudioControllerScript.Instance.PlaySmallApplauz();

            }
            else if (LevelControllerScript.currentRound == 5)
            {
                AudioControllerScript.Instance.PlayBigApplauz();
                if (GameControllerScript.Instance.star.gameObject.activeSelf)
                {
                    GameControllerScript.Instance.CompletedIn(2);


                }
                else
                {
                    GameControllerScript.Instance.CompletedIn();

                }
            }
            else
            {
                GameControllerScript.Instance.CorrectAnswerIn();

                AudioControllerScript.Instance.PlaySmallApplauz();
            }
        }

        // The 0.4 s tail keeps SetGameObject blocked through _isRunningSolving after the result is
        // shown.
        yield return new WaitForSeconds(0.4f);
        _isRunningSolving = false;
        LevelControllerScript.CAN_INTERACT = true;
    }

    /// <summary>
    /// Sets nextPosition to the lowest slot whose flag is false, first row before second. Example:
    /// with FIRST of length 4 all true and SECOND starting true, false, the result is 5. With every
    /// flag true it is FIRST.Length + SECOND.Length, and SetGameObject treats that as no slot.
    /// </summary>
    public void FindNextPosition()
    {
        for (int i = 0; i < FIRST.Length; i++)
        {
            if (!FIRST[i])
            {
                nextPosition = i;
                return;
            }

        }

        nextPosition = FIRST.Length;

        for (int i = 0; i < SECOND.Length; i++)
        {
            if (!SECOND[i])
            {
                nextPosition = i + FIRST.Length;
                return;
            }

        }
        nextPosition = FIRST.Length + SECOND.Length;

    }

    /// <summary>
    /// Stage 1 hand guidance, called with nextPosition on the slot just filled or, from
    /// RemoveLastStone, on the freed slot. Before the second-to-last slot it points at a stone
    /// showing the next needed letter. When the second-to-last slot was just filled, it points at a
    /// tray stone showing another letter and saves that stone in idOfHandPosition. Once stage 2 is
    /// cleared with nextPosition on the last slot, it ends stage 1. Example: with five letters,
    /// filling slot 2 points at a stone for firstName[3], and filling slot 3 points at a wrong
    /// stone.
    /// </summary>
    public void MoveHandToNextPos()
    {
        if (GameControllerScript.Instance.tutorialStage1 && nextPosition < LevelControllerScript.firstName.Length - 2)
        {
            Vector3 nextLetterPosition = Vector3.zero;
            // If no stone matches, the hand is sent to Vector3.zero.
            for (int i = 0; i < letters.Length; i++)
            {
                if (LevelControllerScript.firstName[nextPosition + 1] == letters[i].GetComponentInChildren<tk2dTextMesh>().text[0])
                {

                    nextLetterPosition = letters[i].transform.position;
                    break;

                }

            }
            GameControllerScript.Instance.MoveNextPosition(nextLetterPosition);


        }
        else if (GameControllerScript.Instance.tutorialStage1 && nextPosition == LevelControllerScript.firstName.Length - 2)
        {
            Vector3 nextLetterPosition = Vector3.zero;
            for (int i = 0; i < letters.Length; i++)
            {
                if (LevelControllerScript.firstName[nextPosition + 1] != letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] && letters[i].IsInStarter())
                {
                    nextLetterPosition = letters[i].transform.position;
                    idOfHandPosition = i;
                    break;
                }

            }
            GameControllerScript.Instance.MoveNextPosition(nextLetterPosition);


        }
        else if (GameControllerScript.Instance.tutorialStage1 && !GameControllerScript.Instance.tutorialStage2 && nextPosition == LevelControllerScript.firstName.Length - 1)
        {
            GameControllerScript.Instance.tutorialStage1 = false;
            GameControllerScript.Instance.ToDefaultPosition();
            GameControllerScript.Instance.TutorialScreenIn(LanguageControllerScript.Instance.GetTutorialStage5(), string.Empty);
        }

    }

    public void MoveToNextButton()
    {

        if (GameControllerScript.Instance.tutorial)
        {
            GameControllerScript.Instance.MoveToNextButtonPosition();
        }
    }

    /// <summary>
    /// Second-round tutorial hand. While TUTORIAL_SECOND_ROUND_PROGRESS is below 5, even steps
    /// point at a tray stone for firstName[nextPosition + 1] and odd steps at an unrelated tray
    /// stone, and each step adds 1. From 1 the order is wrong, right, wrong, right; at 5 stage 6 is
    /// cleared and MoveToHintPos is called.
    /// </summary>
    public void RoundTwoProgress()
    {
        if (TUTORIAL_SECOND_ROUND_PROGRESS < 5)
        {
            if (TUTORIAL_SECOND_ROUND_PROGRESS % 2 == 0)
            {

                print("1 cast");
                Vector3 nextLetterPosition = Vector3.zero;
                print(nextLetterPosition);
                for (int i = 0; i < letters.Length; i++)
                {
                    // Reads firstName[nextPosition + 1], so nextPosition must be at least two
                    // below firstName.Length.
                    if (LevelControllerScript.firstName[nextPosition + 1] == letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] && letters[i].IsInStarter())
                    {

                        nextLetterPosition = letters[i].transform.position;
                        idOfHandPosition = i;
                        break;

                    }

                }
                print(nextLetterPosition);
                GameControllerScript.Instance.MoveNextPosition(nextLetterPosition);
                TUTORIAL_SECOND_ROUND_PROGRESS++;



            }
            else
            {


                print("2 cast");
                Vector3 nextLetterPosition = Vector3.zero;
                print(nextLetterPosition);
                for (int i = 0; i < letters.Length; i++)
                {
                    // The wrong stone must differ from the next needed letter and from
                    // firstName[0], [2] and [4], so the first name needs at least five letters.
                    if (LevelControllerScript.firstName[nextPosition + 1] != letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] &&
                        letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] != LevelControllerScript.firstName[2] && letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] != LevelControllerScript.firstName[0]
                        && letters[i].GetComponentInChildren<tk2dTextMesh>().text[0] != LevelControllerScript.firstName[4]
                         && letters[i].IsInStarter())
                    {


                        nextLetterPosition = letters[i].transform.position;
                        idOfHandPosition = i;

                        break;



                    }

                }
                print(nextLetterPosition);
                GameControllerScript.Instance.MoveNextPosition(nextLetterPosition);
                TUTORIAL_SECOND_ROUND_PROGRESS++;
            }
        }
        else
        {
            GameControllerScript.Instance.tutorialStage6 = false;
            GameControllerScript.Instance.MoveToHintPos();
        }
    }






    /// <summary>
    /// Time-out drop: after the timer has been above zero, its first second at zero ends with the
    /// falling sound and every stone dropping. _ready then blocks a repeat until the timer is
    /// positive again.
    /// </summary>
    private void Update()
    {
        if (GameControllerScript.Instance.timer == 0 && _ready)
        {
            counter += Time.deltaTime;

            if (counter > 1f)
            {
                AudioControllerScript.Instance.PlayRocksFallDown();
                for (int i = 0; i < letters.Length; i++)
                {
                    letters[i].MoveDown();

                }

                counter = 0f;
                _ready = false;
            }

        }
        // Checked after the zero branch, so any frame with the timer above zero re-arms the drop.
        if (GameControllerScript.Instance.timer > 0)
        {
            _ready = true;
        }
    }





}
