/*
 * Collects the game's sound effects behind one AudioSource. Each Play method plays its clip once
 * on that source. The static Instance lets other scripts reach the component without holding a
 * reference.
 */
using UnityEngine;

public class AudioControllerScript : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until Awake has run. If several of these components wake, the
    /// last one holds it.
    /// </summary>
    public static AudioControllerScript Instance;

    public AudioSource audioSource;

    public AudioClip rocksFallDown;
    public AudioClip removing;
    public AudioClip useHint1Sound;
    public AudioClip useHint2Sound;
    public AudioClip useHint3Sound;
    public AudioClip lockedSound;
    public AudioClip smallApplauz;
    public AudioClip bigApplauz;
    public AudioClip wrongAnswer;
    public AudioClip hint;
    public AudioClip starMoving;
    public AudioClip hintMoving;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// PlayOneShot lets a new sound overlap any sound already playing on the source.
    /// </summary>
    public void PlayRocksFallDown() { audioSource.PlayOneShot(rocksFallDown); }
    public void PlayRemoving() { audioSource.PlayOneShot(removing); }
    public void PlayUseHint1Sound() { audioSource.PlayOneShot(useHint1Sound); }
    public void PlayUseHint2Sound() { audioSource.PlayOneShot(useHint2Sound); }
    public void PlayUseHint3Sound() { audioSource.PlayOneShot(useHint3Sound); }
    public void PlayLockedSound() { audioSource.PlayOneShot(lockedSound); }
    public void PlaySmallApplauz() { audioSource.PlayOneShot(smallApplauz); }
    public void PlayBigApplauz() { audioSource.PlayOneShot(bigApplauz); }
    public void PlayWrongAnswer() { audioSource.PlayOneShot(wrongAnswer); }
    public void PlayHint() { audioSource.PlayOneShot(hint); }
    public void PlayStarMoving() { audioSource.PlayOneShot(starMoving); }
    public void PlayHintMoving() { audioSource.PlayOneShot(hintMoving); }
}
