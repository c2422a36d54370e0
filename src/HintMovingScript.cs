/*
 * Flies a hint object to a target point. On arrival it plays a sound, adds the multiplier to the
 * shared hint count, refreshes the count text and destroys itself.
 */
using UnityEngine;

public class HintMovingScript : MonoBehaviour 
{
    private Vector3 targetPosition;
    private bool moving = false;
    private float step;
    private float t;
    private float speed = 0.4f;
    private int multi = 1;

    private void FixedUpdate()
    {
        if(moving == true)
        {
            // The Lerp fraction grows by step each tick, so the motion speeds up. Because Lerp
            // clamps at 1, arrival is certain within 1/step ticks, which is 125 at a 0.02 step.
            this.t += this.step;
            transform.position = Vector3.Lerp(transform.position, this.targetPosition, this.t);
            if(Vector2.Distance(this.targetPosition, transform.position) < 0.1f)
            {
                AudioControllerScript.Instance.PlayHint();
                moving = false;
                Destroy(this.gameObject);
                GameControllerScript.Instance.hintCount += multi;
                GameControllerScript.Instance.hintMesh.text = GameControllerScript.Instance.hintCount.ToString();
            }
        }
    }
    public void StartMoving(Vector3 pos, int multiplier)
    {
        multi = multiplier;
        t = 0f;
        step = speed * Time.fixedDeltaTime;
        this.targetPosition = pos;
        moving = true;
    }
}
