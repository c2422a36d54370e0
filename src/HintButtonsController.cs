/*
 * Each frame, enables or disables three hint buttons by swapping their sprite and toggling their
 * BoxCollider. A button is usable only when the shared hintCount reaches its cost and the puzzle
 * is not solved. The second button also needs at least one of the first twelve letter buttons to
 * have a red channel of 0.95 or less.
 */
using UnityEngine;

public class HintButtonsController : MonoBehaviour 
{
    public GameObject hint1Button;
    public GameObject hint2Button;
    public GameObject hint3Button;
    public LevelControllerScript levelController;

    public const int _iCost1 = 3;
    public const int _iCost2 = 10;
    public const int _iCost3 = 20;
    private bool _bNoStonePlaced;
    private tk2dSlicedSprite _hint1;
    private tk2dSlicedSprite _hint2;
    private tk2dSlicedSprite _hint3;

    private void Awake()
    {
        // Sprites are cached once, so each button needs a tk2dSlicedSprite in its children by the
        // time Awake runs.
        _hint1 = hint1Button.GetComponentInChildren<tk2dSlicedSprite>();
        _hint2 = hint2Button.GetComponentInChildren<tk2dSlicedSprite>();
        _hint3 = hint3Button.GetComponentInChildren<tk2dSlicedSprite>();
    }
    private void Update()
    {
        // Needs letterButtons to hold at least twelve entries; the flag becomes true only when all
        // twelve are above 0.95.
        for (int i = 0; i < 12; i++)
        {
            if (levelController.letterButtons[i].GetComponentInChildren<tk2dSlicedSprite>().color.r <= 0.95f)
            {
                _bNoStonePlaced = false;
                break;
            }
            else if (i == 11)
            {
                _bNoStonePlaced = true;
            }
        }

        // Costs act as thresholds: hintCount 12 enables the first button and, if the colour check
        // allows, the second, but not the third.
        if (GameControllerScript.Instance.hintCount < _iCost1 || ButtonMovingScript.IS_SOLVED)
        {
            this._hint1.SetSprite(31);
            this.hint1Button.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this._hint1.SetSprite(82);
            this.hint1Button.GetComponent<BoxCollider>().enabled = true;
        }

        if (GameControllerScript.Instance.hintCount < _iCost3 || ButtonMovingScript.IS_SOLVED)
        {
            this._hint3.SetSprite(31);
            this.hint3Button.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this._hint3.SetSprite(82);
            this.hint3Button.GetComponent<BoxCollider>().enabled = true;
        }

        if (GameControllerScript.Instance.hintCount < _iCost2 || ButtonMovingScript.IS_SOLVED || this._bNoStonePlaced)
        {
            this._hint2.SetSprite(31);
            this.hint2Button.GetComponent<BoxCollider>().enabled = false;
        }
        else
        {
            this._hint2.SetSprite(82);
            this.hint2Button.GetComponent<BoxCollider>().enabled = true;
        }
    }
}
