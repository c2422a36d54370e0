/*
 * Moves the hand object between target points with a smooth approach in the physics step and
 * drives its Animator with "Start" and "Stop" triggers. Each Move method and ToDefaultPos stores a
 * target, raises one motion flag and lowers the others, so FixedUpdate advances at most one of its
 * motion branches at a time. On arrival within 0.1 units the flag is lowered and "Start" fires.
 * ToDefaultPos and SetPositionToDefault fire "Stop".
 */
using UnityEngine;

public class HandControllerScript : MonoBehaviour 
{
    private Vector3 defaultPos;
    private Animator anim;
    private Vector3 nextPos;
    private Vector3 hintPos;
    private Vector3 hintSecondPos;
    public Transform nextLevelButton;
    private Vector3 positionOfNextButton;

    private bool movePos1 = false;

    private bool toDefault   = false;
    private bool movingNext  = false;
    private bool moveToNext  = false;
    private bool moveHint    = false;
    private bool moveToSecondHint = false;

    private float timer = 0f;

    private void Start()
    {
        anim = GetComponent<Animator>();
        // Captured once, so ToDefaultPos always returns the hand to where it stood when Start ran.
        this.defaultPos = this.transform.position;
    }
    private void FixedUpdate()
    {
        if(movingNext == true)
        {
            // A fixed Lerp fraction covers a constant share of the remaining gap each step
            // (Time.deltaTime is the fixed step here, and 0.02 gives 8%). The hand therefore slows
            // as it nears, and only the 0.1 threshold ends the move: from 5 units away that takes
            // about 47 steps.
            this.transform.position = Vector3.Lerp(this.transform.position, nextPos, Time.deltaTime * 4);

            // Vector2.Distance drops z, so only XY closeness counts; every target copies the
            // hand's own z anyway.
            if(Vector2.Distance(transform.position, nextPos) < 0.1)
            {
                movingNext = false;
                anim.SetTrigger("Start");
            }
        }
        if(toDefault == true)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, defaultPos, Time.deltaTime * 4);

            if(Vector2.Distance(transform.position, defaultPos) < 0.1f)
            {
                toDefault = false;
                anim.SetTrigger("Start");
            }
        }
        if(moveToNext == true)
        {
            timer += Time.deltaTime;
            // Waits until more than one second of fixed steps has built up after
            // MoveToPositionOfNextButton before moving; timer is reset only on arrival.
            if(timer > 1)
            {
                this.transform.position = Vector3.Lerp(this.transform.position, positionOfNextButton, Time.deltaTime * 4);

                if(Vector2.Distance(transform.position, positionOfNextButton) < 0.1f)
                {
                    moveToNext = false;
                    anim.SetTrigger("Start");
                    timer = 0f;
                }
            }
        }
        if(moveHint == true)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, hintPos, Time.deltaTime * 4);

            if(Vector2.Distance(transform.position, hintPos) < 0.1f)
            {
                moveHint = false;
                anim.SetTrigger("Start");
            }
        }
        if(moveToSecondHint == true)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, hintSecondPos, Time.deltaTime * 4);

            if(Vector2.Distance(transform.position, hintSecondPos) < 0.1f)
            {
                moveToSecondHint = false;
                anim.SetTrigger("Start");
            }
        }       
    }
    public void ToDefaultPos()
    {
        anim.SetTrigger("Stop");
        toDefault = true;
        movePos1 = false;
        movingNext = false;
        moveToNext = false;
        moveHint = false;
        moveToSecondHint = false;
    }
    public void SetPositionToDefault()
    {
        anim.SetTrigger("Stop");
        this.transform.position = defaultPos;
    }
    public void MoveToNextLetter(Vector3 pos)
    {
        // Puts the target below and to the left of the given point, so pos (2, 3) gives (1.4, 2)
        // at the hand's current z.
        this.nextPos = new Vector3(pos.x - 0.6f, pos.y - 1, this.transform.position.z);
        movingNext = true;
        movePos1 = false;
        toDefault = false;
        moveToNext = false;
        moveHint = false;
        moveToSecondHint = false;
    }
    public void MoveToHint(Vector3 pos)
    {
        this.hintPos = new Vector3(pos.x - 0.8f, pos.y - 0.6f, this.transform.position.z);
        movingNext = false;
        moveHint = true;
        movePos1 = false;
        toDefault = false;
        moveToNext = false;
        moveToSecondHint = false;
    }
    public void MoveToSecondHint(Vector3 pos)
    {
        this.hintSecondPos = new Vector3(pos.x - 0.6f, pos.y - 0.6f, this.transform.position.z);
        moveToSecondHint = true;
        movingNext = false;
        moveHint = false;
        movePos1 = false;
        toDefault = false;
        moveToNext = false;
    }
    public void MoveToPositionOfNextButton()
    {
        movePos1 = false;
        toDefault = false;
        movingNext = false;
        moveToNext = true;
        moveToSecondHint = false;
        moveHint = false;

        // The button position is read at call time, so moving the button afterwards does not
        // update the target.
        this.positionOfNextButton = new Vector3(nextLevelButton.position.x - 1.3f, nextLevelButton.position.y - 0.2f, this.transform.position.z);
    }
}
