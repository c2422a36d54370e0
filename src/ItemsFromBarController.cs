/*
 * Moves a bar item in, fades its text in, and later fades it out, all in the physics step; isStar
 * chooses between star handling and hint handling. MoveToPosition starts the flight to
 * targetPosition. Arrival plays the matching particle effect and sound, then starts TextIn, which
 * fades text or text2 to opaque. FadeOut hides the item at once or, for a non-star item, fades the
 * sprite and text after a delay and then deactivates it. ResetPosition makes the item visible
 * again at starterPosition. All phases share t and step, and starting a phase resets them.
 */
using UnityEngine;

public class ItemsFromBarController : MonoBehaviour 
{
    public Transform starterPosition;
    public Transform targetPosition;
    private float step;
    private float t;
    private float speed = 0.4f;
    private bool toPosition = false;
    private bool fadeOut = false;
    private bool textIn = false;
    private float timer = 0f;
    private bool insta = false;

    public bool isStar = false;
    public tk2dTextMesh text;
    public tk2dTextMesh text2;
    public ParticleSystem particleHint;
    public ParticleSystem particleStar;
    public tk2dSprite sprite;

    private void FixedUpdate()
    {
        if(toPosition == true)
        {
            t += step;
            // t grows by step each tick and Lerp clamps at 1, so the item lands within 1/step
            // ticks (about 143 at a 0.02 step) and the 0.01 threshold is always met.
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition.position, t);
            if (Vector2.Distance(targetPosition.position, this.transform.position) < 0.01f)
            {
                toPosition = false;
                if (isStar)
                {
                    particleStar.Play();
                    AudioControllerScript.Instance.PlayStarMoving();
                }
                else
                {
                    particleHint.Play();
                    AudioControllerScript.Instance.PlayHintMoving();
                }
                TextIn();
            }
        }
        if(fadeOut == true)
        {
            timer += Time.deltaTime;
            // timer counts fixed steps, so the fade begins just over 1.1 seconds after
            // FadeOut(false).
            if(timer > 1.1f)
            {
                t += this.step;
                sprite.color = Color.Lerp(sprite.color, new Color(1f, 1f, 1f, 0f), t);
                this.text.color = Color.Lerp(this.text.color, new Color(0f, 0.68f, 0.17f, 0f), t);
                // Only the sprite's alpha ends the fade; the text is forced transparent along with
                // it.
                if(sprite.color.a <= 0.01f)
                {
                    sprite.color = new Color(1f, 1f, 1f, 0f);
                    this.text.color = new Color(0f, 0.68f, 0.17f, 0f);
                    fadeOut = false;
                    timer = 0f;
                    this.gameObject.SetActive(false);
                }
            }
        }
        if (textIn == true)
        {
            t += this.step;
            float targetAlpha = 0f;
            if (isStar)
            {
                text2.color = Color.Lerp(text2.color, new Color(1f, 0.85f, 0.4f, 1f), t);
                targetAlpha = text2.color.a;
            }
            else
            {
                text.color = Color.Lerp(text.color, new Color(0f, 0.68f, 0.17f, 1f), t);
                targetAlpha = text.color.a;
            }

            // Ends at 0.99 alpha; the colour is left at its eased value rather than snapped to 1.
            if(targetAlpha >= 0.99f)
            {
                textIn = false;
            }

        }
    }

    public void MoveToPosition()
    {
        toPosition = true;
        fadeOut = false;
        this.speed = 0.35f;
        this.step = speed * Time.fixedDeltaTime;
        this.t = 0f;
    }
    private void TextIn()
    {
        textIn = true;
        this.speed = 0.35f;
        this.step = speed * Time.fixedDeltaTime;
        this.t = 0f;
    }

    /// <summary>
    /// b true hides the item at once. b false also hides a star at once, but gives a hint item the
    /// delayed fade.
    /// </summary>
    public void FadeOut(bool b)
    {
        if (b)
        {
            sprite.color = new Color(1f, 1f, 1f, 0f);
            this.text.color = new Color(0f, 0.68f, 0.17f, 0f);
            fadeOut = false;
            timer = 0f;
            this.gameObject.SetActive(false);
        }
        else
        {
            if (isStar)
            {
                text2.color = new Color(1f, 0.85f, 0.4f, 0f);
                this.gameObject.SetActive(false);
                fadeOut = false;
                timer = 0f;
            }
            else
            {
                toPosition = false;
                fadeOut = true;
                this.speed = 0.4f;
                this.step = speed * Time.fixedDeltaTime;
                this.t = 0f;
            }
        }
    }
    public void ResetPosition()
    {
        toPosition = false;
        fadeOut = false;
        textIn = false;
        // The text is cleared to transparent so that TextIn fades it in from zero on the next
        // cycle.
        this.text.color = new Color(0f, 0.68f, 0.17f, 0f);
        this.gameObject.SetActive(true);
        this.transform.position = starterPosition.position;
        this.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
    }
}
