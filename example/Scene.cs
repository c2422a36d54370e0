/*
 * Wires a whole level out of plain objects and components, then steps it frame by frame and reads
 * its state back as text. The constructor only links fields. No Awake or Start runs until the
 * first Run steps the loop, so everything GameControllerScript.Awake and
 * LevelControllerScript.Start read is set by then. Buttons go into one list, which Tap searches by
 * name and Hand scans for the pointer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

// The host's part: what Unity's scene file and Inspector would hold, built in code (art and sounds
// are blank placeholders), the frames run, taps given and the screen printed as text.
public class Scene
{
    public readonly GameControllerScript game;
    public readonly LevelControllerScript level;
    public readonly ButtonMovingScript moving;
    public readonly AudioSource audio;
    private readonly List<tk2dUIItem> items = new List<tk2dUIItem>();

    public Scene(bool daily)
    {
        // Empties the loop's list of behaviours, so a scene built earlier in the same process gets
        // no more frames.
        PlayerLoop.Clear();
        GameObject root = Make("Level", 0, 0);
        moving = root.AddComponent<ButtonMovingScript>();
        level = root.AddComponent<LevelControllerScript>();
        HintButtonsController hintButtons = root.AddComponent<HintButtonsController>();
        moving.levelController = hintButtons.levelController = level;
        level.isDaily = daily;
        // The round lines come from levels.txt beside the program. A missing file throws here,
        // before any frame runs.
        level.levels = new TextAsset { text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "levels.txt")) };
        level.idleHint = Make("IdleHint", -3, -4);

        GameObject controller = Make("Game", 0, 0);
        game = controller.AddComponent<GameControllerScript>();
        game.levelController = level;
        audio = Make("Audio", 0, 0).AddComponent<AudioSource>();
        AudioControllerScript sounds = audio.gameObject.AddComponent<AudioControllerScript>();
        sounds.audioSource = audio;
        // Every public AudioClip field gets a clip named after the field, so the sounds line
        // prints names such as wrongAnswer.
        foreach (var field in typeof(AudioControllerScript).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
        {
            field.SetValue(sounds, new AudioClip { name = field.Name });
        }
        Make("Language", 0, 0).AddComponent<LanguageControllerScript>();

        // Nine slots a row. Slots 1 to 9 sit at y 3 with x from -4 to 4, and slots 10 to 18 sit
        // one unit lower. Each slot is a button paired with the root and a remove message.
        moving.firstRow = new GameObject[9];
        moving.secondRow = new GameObject[9];
        for (int i = 0; i < 9; i++)
        {
            moving.firstRow[i] = Button((i + 1).ToString(), i - 4, 3, root, "RemoveLastStone").gameObject;
            moving.secondRow[i] = Button((i + 10).ToString(), i - 4, 2, root, "RemoveLastStoneSecondRow").gameObject;
        }
        level.letterButtons = new GameObject[12];
        for (int i = 0; i < 12; i++)
        {
            // Two rows of six stones, one unit apart. Stone i sits at x = i % 6 - 2.5, y = -(i /
            // 6), so Letter8 (i = 7) is at (-1.5, -1), as is its home marker.
            float x = i % 6 - 2.5f, y = -(i / 6);
            tk2dUIItem stone = Button("Letter" + (i + 1), x, y, root, "SetGameObject");
            stone.gameObject.AddComponent<Animator>();
            Face(stone.gameObject);
            moving.letters[i] = stone.gameObject.AddComponent<ButtonControllerScript>();
            moving.letters[i].starterPosition = Make("Home" + (i + 1), x, y).transform;
            level.letterButtons[i] = stone.gameObject;
        }
        // The hint buttons sit on y -4 at x -2, 0 and 2. The game keeps their transforms as points
        // for the hand.
        hintButtons.hint1Button = HintButton("Hint1", -2, root, "AddOneLetter");
        hintButtons.hint2Button = HintButton("Hint2", 0, root, "RemoveWrongLetter");
        hintButtons.hint3Button = HintButton("Hint3", 2, root, "SolveAll");
        game.hint1Button = hintButtons.hint1Button.transform;
        game.hint2Button = hintButtons.hint2Button.transform;
        game.hint3Button = hintButtons.hint3Button.transform;

        // Both prefabs are made inactive, so the loop never runs them. Only their clones from
        // Instantiate get frames.
        moving.LetterPrefab = Make("HintLetter", 0, 0);
        moving.LetterPrefab.AddComponent<InstantiatedLetterScript>();
        Face(moving.LetterPrefab);
        moving.LetterPrefab.SetActive(false);
        game.hintPrefab = Make("HintReward", 0, 0);
        game.hintPrefab.AddComponent<HintMovingScript>();
        game.hintPrefab.SetActive(false);

        game.hintMesh = Make("Hints", 4, 5).AddComponent<tk2dTextMesh>();
        game.timerMesh = Make("Timer", -4, 5).AddComponent<tk2dTextMesh>();
        // The bar items sit on y 4 at x -3 to 0 and all target the hint counter. Only the last one
        // is the star.
        game.hint1 = BarItem("BarHint1", -3, false);
        game.hint2 = BarItem("BarHint2", -2, false);
        game.hint3 = BarItem("BarHint3", -1, false);
        game.star = BarItem("BarStar", 0, true);

        // Every panel starts hidden. Its buttons are its children, so they stay inactive in the
        // hierarchy until the panel shows. That is how Tap tells the two buttons named Next apart.
        game.wrongAnswerPanel = Panel("WrongAnswer");
        game.correctAnswerPanel = Panel("CorrectAnswer");
        Transform next = Button("Next", 0, -3, root, "NextRound", game.correctAnswerPanel.transform).transform;
        game.completedPanel = Panel("LevelComplete");
        Button("Next", 0, -3, root, "NextRound", game.completedPanel.transform);
        game.timeUpPanel = Panel("TimeUp");
        Button("Retry", 0, -3, root, "StartRound", game.timeUpPanel.transform);
        game.tutorialScreen = Panel("Tutorial");
        game.tutorialTitle = Make("Title", 0, 1, game.tutorialScreen.transform).AddComponent<tk2dTextMesh>();
        game.tutorialText = Make("Text", 0, 0, game.tutorialScreen.transform).AddComponent<tk2dTextMesh>();
        Button("OK", 0, -3, controller, "TutorialScreenOut", game.tutorialScreen.transform);

        GameObject hand = Make("Hand", 5, -5);
        hand.AddComponent<Animator>();
        game.hand = hand.AddComponent<HandControllerScript>();
        game.hand.nextLevelButton = next;
    }

    /// <summary>
    /// Steps the loop once per fixed step of 0.02 s, so Run(2f) gives 100 steps. The 0.001 margin
    /// keeps float error in the summed t from adding a step. Zero or less runs none.
    /// </summary>
    public void Run(float seconds)
    {
        for (float t = 0f; t < seconds - 0.001f; t += Time.fixedDeltaTime)
        {
            PlayerLoop.Step();
        }
    }

    public bool Tap(string name)
    {
        // Among buttons of that name, active ones sort first, since false orders before true. An
        // unknown name gives null, and the tap is refused.
        tk2dUIItem item = items.Where(i => i.name == name).OrderBy(i => !i.gameObject.activeInHierarchy).FirstOrDefault();
        return item != null && item.Tap();
    }

    public string Screen()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine($"level {level.level}  round {LevelControllerScript.currentRound}  hints {game.hintMesh.text}  time {game.timerMesh.text}");
        screen.AppendLine("first:  " + Row(moving.firstRow));
        screen.AppendLine("second: " + Row(moving.secondRow));
        screen.AppendLine("stones: " + string.Join("  ", moving.letters.Select(Where)));
        GameObject[] panels = { game.wrongAnswerPanel, game.correctAnswerPanel, game.completedPanel, game.timeUpPanel, game.tutorialScreen, level.idleHint };
        screen.AppendLine("shown:  " + string.Join(" ", panels.Where(p => p.activeSelf).Select(p => p.name)));
        if (game.tutorialScreen.activeSelf)
        {
            screen.AppendLine($"tutorial: {game.tutorialTitle.text} {game.tutorialText.text}");
        }
        screen.AppendLine("hand:   " + Hand());
        // Only sounds played since the last call are printed, because the list is cleared right
        // after.
        screen.AppendLine("sounds: " + string.Join(" ", audio.played.Select(c => c.name)));
        audio.played.Clear();
        return screen.ToString();
    }

    private string Row(GameObject[] slots)
    {
        // Hidden slots are left out, so a row shows one mark per letter of the round's word. An
        // empty slot prints _.
        return string.Join(" ", slots.Where(s => s.activeSelf).Select(s => LetterAt(s.transform.position) ?? "_"));
    }

    private string LetterAt(Vector2 position)
    {
        // A stone within 0.05 of the point wins over a hint letter there. A hint letter alone
        // prints in brackets, and nothing gives null.
        ButtonControllerScript stone = moving.letters.FirstOrDefault(s => Vector2.Distance(s.transform.position, position) < 0.05f);
        GameObject letter = moving.instentiatedObjects.FirstOrDefault(l => Vector2.Distance(l.transform.position, position) < 0.05f);
        if (stone != null)
        {
            return stone.GetComponentInChildren<tk2dTextMesh>().text;
        }
        return letter == null ? null : "[" + letter.GetComponentInChildren<tk2dTextMesh>().text + "]";
    }

    // Where a stone is: home, fallen, in a slot (grey: locked) or on its way.
    public string Where(ButtonControllerScript stone)
    {
        Vector3 home = stone.starterPosition.position;
        string where = "moving";
        // Within 0.05 of home counts as home. More than 1.5 below home counts as fallen, which a
        // stone sent two units down by MoveDown passes on its way. Anything else counts as moving.
        if (Vector2.Distance(stone.transform.position, home) < 0.05f)
        {
            where = "home";
        }
        else if (stone.transform.position.y < home.y - 1.5f)
        {
            where = "fallen";
        }
        // Sitting on an active slot overrides the result above. Red below 0.5 shows as locked, so
        // the 0.9 tint from MoveToPosition shows as slot, for example "Letter3=K slot5".
        foreach (GameObject slot in moving.firstRow.Concat(moving.secondRow).Where(s => s.activeSelf && Vector2.Distance(s.transform.position, stone.transform.position) < 0.05f))
        {
            where = (stone.GetComponentInChildren<tk2dSlicedSprite>().color.r < 0.5f ? "locked" : "slot") + slot.name;
        }
        return stone.name + "=" + stone.GetComponentInChildren<tk2dTextMesh>().text + " " + where;
    }

    // The hand stands below left of what it points at, by one of HandControllerScript's offsets.
    public string Hand()
    {
        if (!game.hand.gameObject.activeSelf)
        {
            return "hidden";
        }
        Vector2[] offsets = { new Vector2(-0.6f, -1f), new Vector2(-0.8f, -0.6f), new Vector2(-0.6f, -0.6f), new Vector2(-1.3f, -0.2f) };
        // Buttons active in the hierarchy are tried in the order they were made. The first one the
        // hand stands within 0.15 of, at any offset, is named.
        foreach (tk2dUIItem item in items.Where(i => i.gameObject.activeInHierarchy))
        {
            Vector3 at = item.transform.position;
            if (offsets.Any(o => Vector2.Distance(game.hand.transform.position, new Vector3(at.x + o.x, at.y + o.y)) < 0.15f))
            {
                return item.name;
            }
        }
        return "-";
    }

    private static GameObject Make(string name, float x, float y, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        // The parent is set before the position, so x and y stay world coordinates even for
        // children.
        gameObject.transform.parent = parent;
        gameObject.transform.position = new Vector3(x, y, 0f);
        return gameObject;
    }

    private static void Face(GameObject stone)
    {
        GameObject face = Make("Face", 0, 0, stone.transform);
        face.transform.localPosition = Vector3.zero;
        face.AddComponent<tk2dTextMesh>();
        face.AddComponent<tk2dSlicedSprite>();
    }

    private static GameObject Panel(string name)
    {
        GameObject panel = Make(name, 0, 0);
        panel.SetActive(false);
        return panel;
    }

    private tk2dUIItem Button(string name, float x, float y, GameObject target, string message, Transform parent = null)
    {
        GameObject button = Make(name, x, y, parent);
        button.AddComponent<BoxCollider>();
        tk2dUIItem item = button.AddComponent<tk2dUIItem>();
        item.target = target;
        item.message = message;
        items.Add(item);
        return item;
    }

    private GameObject HintButton(string name, float x, GameObject target, string message)
    {
        tk2dUIItem button = Button(name, x, -4, target, message);
        button.gameObject.AddComponent<tk2dSlicedSprite>();
        return button.gameObject;
    }

    private ItemsFromBarController BarItem(string name, float x, bool isStar)
    {
        GameObject gameObject = Make(name, x, 4);
        ItemsFromBarController item = gameObject.AddComponent<ItemsFromBarController>();
        item.isStar = isStar;
        item.starterPosition = Make(name + "Start", x, 4).transform;
        item.targetPosition = game.hintMesh.transform;
        item.sprite = gameObject.AddComponent<tk2dSprite>();
        item.text = item.text2 = Make("Text", x, 4, gameObject.transform).AddComponent<tk2dTextMesh>();
        item.particleHint = item.particleStar = gameObject.AddComponent<ParticleSystem>();
        return item;
    }
}
