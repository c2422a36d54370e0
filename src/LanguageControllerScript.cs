/*
 * Gives the tutorial's texts as fixed English strings, through the static Instance set in Awake.
 */
using UnityEngine;

public class LanguageControllerScript : MonoBehaviour
{
    public static LanguageControllerScript Instance;

    private void Awake()
    {
        Instance = this;
    }

    public string GetTutorialStage2()
    {
        return "Wrong letter!";
    }

    public string GetTutorialStage2Inside()
    {
        return "Tap the last stone to take it back.";
    }

    public string GetTutorialStage5()
    {
        return "Now find the last letter yourself.";
    }
}
