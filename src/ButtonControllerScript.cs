/*
 * Moves one letter stone between its home, a slot and a point two units below home, easing it
 * there over frames. Three flags record where it is headed. The query methods read those flags to
 * decide whether it may be tapped or taken back.
 */
using UnityEngine;

public class ButtonControllerScript : MonoBehaviour
{
    public Transform starterPosition;

    private Vector3 targetPosition;

    private bool moving = false;

    private bool inSlot = false;

    private bool fallen = false;

    private tk2dSlicedSprite sprite;

    private void Awake()
    {
        sprite = GetComponentInChildren<tk2dSlicedSprite>();
    }

    private void Update()
    {
        if (moving)
        {
            // Each frame covers Time.deltaTime × 10 of the remaining way, which is a fifth at 0.02
            // s. A five-unit move falls below 0.01 after 28 frames, and the stone then snaps into
            // place.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * 10);
            if (Vector2.Distance(transform.position, targetPosition) < 0.01f)
            {
                transform.position = targetPosition;
                moving = false;
            }
        }
    }

    public void MoveToPosition(Vector3 pos)
    {
        targetPosition = pos;
        moving = true;
        inSlot = true;
        sprite.color = new Color(0.9f, 0.9f, 0.9f, 1f);
    }

    public void MoveToStarter()
    {
        targetPosition = starterPosition.position;
        moving = true;
        inSlot = false;
        fallen = false;
        sprite.color = Color.white;
    }

    public void MoveDown()
    {
        targetPosition = starterPosition.position + Vector3.down * 2;
        moving = true;
        inSlot = false;
        fallen = true;
    }

    public bool IsInStarter()
    {
        return !inSlot && !fallen && !moving;
    }

    public bool CanBeClicked()
    {
        return IsInStarter() && LevelControllerScript.CAN_INTERACT;
    }

    public bool CanBeRemoved()
    {
        return inSlot && !moving;
    }
}
