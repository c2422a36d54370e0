/*
 * Plays whole games through the scene that Scene builds, driving it only by tapping named objects
 * and advancing time, then reading results from the scene's text screen, its stones and the static
 * round state. Each test seeds playerprefs.txt before building a scene, so a game starts from
 * those prefs. Some tests read that file back to start a second game from what the first one
 * saved. Stones are found by the letter on their text mesh. Slots, buttons and panels are found by
 * name, so tests depend on the scene's naming: the first row's slots are 1 to 5 and the second
 * row's are 10 to 13.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the scene that the start builds, as a player would.
public class GameTests
{
    /// <summary>
    /// Replaced by each NewGame; one test builds a second scene directly to check what carries
    /// over.
    /// </summary>
    private Scene scene;

    private void NewGame(string prefs, bool daily = false)
    {
        // Must come before the Scene is built, or the game would start from the previous test's
        // saved prefs.
        File.WriteAllText("playerprefs.txt", prefs);
        scene = new Scene(daily);
        scene.Run(1f);
    }

    private bool Tap(string name)
    {
        // The result says whether the item accepted the tap; it does not say whether the game
        // reacted to it.
        bool taken = scene.Tap(name);
        // Two units of time let the tap's effects finish before the caller checks the screen.
        scene.Run(2f);
        return taken;
    }

    private string Home(char letter)
    {
        // First is used, so with duplicate letters the earliest stone still at home is picked; it
        // throws if no home stone shows that letter.
        return scene.moving.letters.First(s => s.IsInStarter() && s.GetComponentInChildren<tk2dTextMesh>().text[0] == letter).name;
    }

    private void Spell(string letters)
    {
        foreach (char letter in letters)
        {
            Tap(Home(letter));
        }
    }

    private void SolveRound()
    {
        Spell(LevelControllerScript.firstName + LevelControllerScript.secondName);
    }

    private string Line(string start)
    {
        // Throws if no screen line has the prefix, which makes a missing section fail the test
        // loudly.
        return scene.Screen().Split('\n').First(l => l.StartsWith(start));
    }

    private bool Shown(string panel)
    {
        // The shown line is split on spaces, so only an exact panel name matches, not a part of
        // one.
        return Line("shown:").Split(' ').Contains(panel);
    }

    private string Wrong(char right)
    {
        // Any home stone whose letter differs from the expected one will do, to force a deliberate
        // mistake.
        return scene.moving.letters.First(s => s.IsInStarter() && s.GetComponentInChildren<tk2dTextMesh>().text[0] != right).name;
    }

    [Fact]
    public void TappedStonesFillTheFirstRowThenTheSecond()
    {
        NewGame("Tutorial=1\nLevel=2\n");
        Spell("ELTONJ");
        Assert.Equal("first:  E L T O N", Line("first:"));
        Assert.Equal("second: J _ _ _", Line("second:"));
    }

    [Fact]
    public void TappedSlotsSendTheirStonesHomeAndFreeTheSlot()
    {
        NewGame("Tutorial=1\nLevel=2\n");
        Spell("ELTONJ");
        Tap("5");
        Tap("10");
        Assert.Equal("first:  E L T O _", Line("first:"));
        Assert.Equal("second: _ _ _ _", Line("second:"));
        // Twelve stones start at home; six were placed and two sent back, leaving eight at home,
        // which is 12 - 4.
        Assert.Equal(12 - 4, scene.moving.letters.Count(s => s.IsInStarter()));
        Spell("NJ");
        Assert.Equal("first:  E L T O N", Line("first:"));
        Assert.Equal("second: J _ _ _", Line("second:"));
    }

    [Fact]
    public void RightNamesDropTheStonesAndPayTheRoundsHints()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=0\n");
        SolveRound();
        Tap("Next");
        SolveRound();
        Assert.True(Shown("CorrectAnswer"));
        Assert.All(scene.moving.letters, s => Assert.EndsWith("fallen", scene.Where(s)));
        Assert.Equal(3, scene.game.hintCount);
        Assert.Equal("3", scene.game.hintMesh.text);
        Assert.True(Vector2.Distance(scene.game.hintMesh.transform.position, scene.game.hint2.transform.position) < 0.05f);
    }

    [Fact]
    public void AWrongLetterInTheLastSlotShowsTheWrongPanelUntilItIsTakenBack()
    {
        NewGame("Tutorial=1\nLevel=2\n");
        Spell("ELTONJOH");
        // ELTONJOH fills eight of the nine slots, so a wrong ninth letter fills the last slot and
        // triggers the check.
        Tap(Wrong('N'));
        Assert.Contains("wrongAnswer", Line("sounds:"));
        Assert.True(Shown("WrongAnswer"));
        Assert.False(ButtonMovingScript.IS_SOLVED);
        // The last slot is already full, so this tap places nothing and three stones stay home.
        Tap(Wrong('N'));
        Assert.Equal(3, scene.moving.letters.Count(s => s.IsInStarter()));
        // Slot 13 is the last slot of the second row; emptying it clears the wrong panel.
        Tap("13");
        Assert.False(Shown("WrongAnswer"));
    }

    [Fact]
    public void HintOneLocksTheFirstMissingLetterAndDropsItsStone()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=3\n");
        Spell("E");
        Tap(Wrong('L'));
        Tap("Hint1");
        scene.Run(2f);
        Assert.Equal("first:  E [L] _ _ _", Line("first:"));
        Assert.Equal(1, scene.moving.letters.Count(s => scene.Where(s).EndsWith("fallen")));
        Assert.Equal(10, scene.moving.letters.Count(s => s.IsInStarter()));
        // Hint one costs exactly the three hints seeded here.
        Assert.Equal(0, PlayerPrefs.GetInt("Hints"));
    }

    [Fact]
    public void HintTwoSendsWrongStonesHomeAndLocksTheRightOnes()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=10\n");
        Spell("E");
        Tap(Wrong('L'));
        string right = scene.moving.letters.First(s => s.CanBeRemoved() && s.GetComponentInChildren<tk2dTextMesh>().text == "E").name;
        Tap("Hint2");
        Assert.Equal("first:  E _ _ _ _", Line("first:"));
        Assert.Contains(right + "=E locked1", Line("stones:"));
        // Hint two costs ten, the whole balance seeded here.
        Assert.Equal(0, scene.game.hintCount);
    }

    [Fact]
    public void HintThreeSolvesTheRoundLetterByLetter()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=20\n");
        Tap(Wrong('E'));
        Tap("Hint3");
        Assert.Equal("first:  E L T O N", Line("first:"));
        scene.Run(2f);
        Assert.True(ButtonMovingScript.IS_SOLVED);
        Assert.True(Shown("CorrectAnswer"));
        // Hint three costs twenty.
        Assert.Equal(0, scene.game.hintCount);
    }

    [Fact]
    public void HintButtonsTakeTapsOnlyWithEnoughHintsAndAnUnsolvedRound()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=12\n");
        // Twelve hints fall short of hint three's cost of twenty.
        Assert.False(Tap("Hint3"));
        // Hint two is refused before any stone is placed, even with enough hints.
        Assert.False(Tap("Hint2"));
        Spell("E");
        Assert.True(Tap("Hint2"));
        // After hint two, the two hints left are below hint one's cost of three.
        Assert.False(Tap("Hint1"));
        Assert.Equal(2, scene.game.hintCount);

        NewGame("Tutorial=1\nLevel=2\nHints=3\n");
        SolveRound();
        // A solved round blocks hints even when the balance covers them.
        Assert.False(Tap("Hint1"));
    }

    [Fact]
    public void AfterRoundFiveTheLevelCompletesAndTheNextGameKeepsLevelAndHints()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=0\n");
        for (int round = 1; round <= 5; round++)
        {
            Assert.Equal(round, LevelControllerScript.currentRound);
            SolveRound();
            Assert.True(Shown(round == 5 ? "LevelComplete" : "CorrectAnswer"));
            Tap("Next");
        }
        // The hint total expected after the five rounds is 11, and the reloaded game below must
        // show the same 11.
        Assert.Equal(3 + 6 + 2, scene.game.hintCount);
        Assert.Equal(3, scene.level.level);
        Assert.Equal(1, LevelControllerScript.currentRound);

        scene = new Scene(false);
        scene.Run(1f);
        Assert.Equal(3, scene.level.level);
        Assert.Equal(11, scene.game.hintCount);
    }

    [Fact]
    public void AtTimeUpTheStonesFallAndNothingTakesUntilRetry()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=3\n");
        Spell("E");
        // The 120 units run the timer down to zero.
        scene.Run(120f);
        Assert.Equal("0", scene.game.timerMesh.text);
        Assert.True(Shown("TimeUp"));
        Assert.All(scene.moving.letters, s => Assert.EndsWith("fallen", scene.Where(s)));
        Tap("Letter1");
        Tap("Hint1");
        Tap("1");
        Assert.Equal(3, scene.game.hintCount);
        Assert.Equal(0, scene.moving.letters.Count(s => s.CanBeRemoved() || s.IsInStarter()));

        Tap("Retry");
        Assert.False(Shown("TimeUp"));
        Assert.Equal(12, scene.moving.letters.Count(s => s.IsInStarter()));
        Assert.Equal("first:  _ _ _ _ _", Line("first:"));
        // Retry restarts the clock well above its expired value.
        Assert.True(scene.game.timer > 100);
    }

    [Fact]
    public void TheTutorialGuidesTheFirstTwoRoundsWithTheHand()
    {
        NewGame("");
        // The first four taps the hand points to end in a deliberate wrong letter.
        for (int i = 0; i < 4; i++)
        {
            Tap(scene.Hand());
        }
        Assert.True(Shown("WrongAnswer"));
        Assert.Contains("tutorial: Wrong letter!", scene.Screen());
        Assert.Equal("4", scene.Hand());
        Tap("OK");
        Tap("4");
        Assert.Contains("tutorial: Now find the last letter yourself.", scene.Screen());
        Tap("OK");
        Spell("Y");
        Assert.Equal(40, scene.game.hintCount);
        Assert.Equal("Next", scene.Hand());
        Tap("Next");

        Assert.Equal("Hint1", scene.Hand());
        // In the second round, the seven taps the hand points to spend all three hints, 3 + 10 +
        // 20, and solve the round.
        for (int i = 0; i < 7; i++)
        {
            Tap(scene.Hand());
        }
        Assert.True(Shown("CorrectAnswer"));
        Assert.Equal(40 - 3 - 10 - 20, scene.game.hintCount);
        Tap("Next");
        Assert.Equal("hidden", scene.Hand());

        // Once the tutorial is finished, the saved prefs turn it off for the next game.
        NewGame(File.ReadAllText("playerprefs.txt"));
        Assert.False(scene.game.tutorial);
        Assert.False(scene.game.tutorialStage1);
    }

    [Fact]
    public void InTheTutorialOnlyThePointedStoneTakes()
    {
        NewGame("");
        string pointed = scene.Hand();
        // The round's first letter is L, so any stone without an L is off the pointed path and
        // must be refused.
        Tap(Wrong(LevelControllerScript.firstName[0]));
        Assert.Equal("first:  _ _ _ _", Line("first:"));
        Tap(pointed);
        Assert.Equal("first:  L _ _ _", Line("first:"));
    }

    [Fact]
    public void TheDailyPaysEachRoundsNumberOnceADay()
    {
        NewGame("Tutorial=1\nHints=0\n", true);
        SolveRound();
        Tap("Next");
        SolveRound();
        Tap("Next");
        // The daily pays each round its number: 1 for round one and 2 for round two.
        Assert.Equal(1 + 2, scene.game.hintCount);
        Assert.False(scene.game.hand.gameObject.activeSelf);

        NewGame(File.ReadAllText("playerprefs.txt"), true);
        SolveRound();
        Tap("Next");
        // Replaying round one from the same saved prefs pays nothing more.
        Assert.Equal(3, scene.game.hintCount);
    }

    [Fact]
    public void TheIdleMarkerShowsAfterAWhileAndHidesOnALetterOrHintThree()
    {
        NewGame("Tutorial=1\nLevel=2\nHints=20\n");
        // Ten idle units are enough for the idle marker to appear.
        scene.Run(10f);
        Assert.True(Shown("IdleHint"));
        Spell("E");
        Assert.False(Shown("IdleHint"));
        scene.Run(10f);
        Assert.True(Shown("IdleHint"));
        Tap("Hint3");
        Assert.False(Shown("IdleHint"));
    }
}
