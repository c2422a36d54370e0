/*
 * Animates a placed letter into its slot in two phases, and can later lift it away. MoveToPosition
 * starts a spinning approach. Within 2 units, a second phase eases position and rotation into
 * place, snaps them, sets z to -0.3 and plays the locked sound. MoveUp raises local y toward 2 and
 * destroys the object once it gets there.
 */
using UnityEngine;

public class InstantiatedLetterScript : MonoBehaviour 
{
    private bool moveTo = false;
    private bool move = false;
    private bool moveUp = false;
    private Vector3 position;
    private Quaternion rotation;
    private float distance;

    private void Update()
    {
        if(moveTo)
        {
            // distance falls by elapsed time from 10 and stops shrinking once it reaches 0.1 or
            // less, so the sideways push below grows over time.
            if (distance > 0.1f)
            {
                distance -= Time.deltaTime;
            }
            transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 5);
            // Gives a local sideways push of 1/distance units per frame: 0.1 at the start, and 2
            // once distance is 0.5.
            this.transform.Translate(Vector3.left / distance);
            this.transform.Rotate(Vector3.back * -5f);
            if (Vector2.Distance(transform.position, position) <= 2f)
            {
                moveTo = false;
                move = true;
            }
        }
        if(move)
        {
            this.transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 5);
            this.transform.localRotation = Quaternion.Lerp(transform.localRotation, rotation, Time.deltaTime * 5);
            if (Vector2.Distance(position, transform.position) <= 0.05f)
            {
                position.z = -0.3f;
                transform.position = position;
                transform.localRotation = rotation;
                move = false;
                AudioControllerScript.Instance.PlayLockedSound();
            }
        }
        if(moveUp)
        {
            this.transform.localPosition = Vector3.Lerp(this.transform.localPosition, new Vector3(this.transform.localPosition.x, 2f, this.transform.localPosition.z), Time.deltaTime * 4);
            // Unity's Vector3 equality is approximate, so this ends once the eased y is very close
            // to 2.
            if (this.transform.localPosition == new Vector3(this.transform.localPosition.x, 2f, this.transform.localPosition.z))
            {
                this.moveUp = false;
                Destroy(this.gameObject);
            }
        }
    }
    public void MoveToPosition(Vector3 pos, Quaternion rot)
    {
        distance = 10f;
        moveTo = true;
        this.position = pos;
        this.position.z = -3.2f;
        this.rotation = rot;
    }
    public void MoveUp()
    {
        moveUp = true;
    }
}
