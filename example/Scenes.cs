/*
 * Builds every scene in code each time SceneManager reports it loaded. The static constructor
 * registers StartScene and Level0 to Level39 as build scenes, and hooks sceneLoaded to run
 * BuildStartScene or BuildLevel inside Host.Build, so Awake and OnEnable wait until the whole
 * scene exists. Both builders begin with BuildCommon. Serialized fields are filled through
 * Host.Set by field name, so renaming a private field in a component shows up only at run time, as
 * a MissingFieldException. Touch stands in for physics contacts.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using Fireboy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scenes of the build, made from code as Unity would load them from their scene files: the
/// start scene with its level select, and the level scenes with two characters, a gem and a gate
/// each. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Used both as the floor's layer and as the bit in each character's groundLayer mask (1
    /// &lt;&lt; 8 = 256). The two must stay in step for ground checks to hit the floor.
    /// </summary>
    public const int GroundLayer = 8;
    /// <summary>
    /// AudioManager finds clips by these names; a name missing here gives it a null clip.
    /// </summary>
    static readonly string[] clipNames = { "Background_music", "btn_click", "male_jump", "female_jump", "diamond_collected", "gate_open", "win", "dead" };

    /// <summary>
    /// Runs on the first use of Scenes, which in Program is Open. The hook is therefore in place
    /// before the first LoadScene.
    /// </summary>
    static Scenes()
    {
        // StartScene takes index 0 and LevelN takes index N+1, giving 41 scenes in all.
        SceneManager.SetBuildScenes(new[] { "StartScene" }.Concat(Enumerable.Range(0, 40).Select(level => "Level" + level)).ToArray());
        // Every load, a reload included, rebuilds its scene from scratch.
        SceneManager.sceneLoaded += (scene, mode) => Host.Build(scene.name == "StartScene" ? BuildStartScene : BuildLevel);
    }

    public static void Open(string sceneName) => SceneManager.LoadScene(sceneName);

    /// <summary>
    /// A null parent makes a root object.
    /// </summary>
    public static GameObject Child(string name, GameObject parent, float x = 0, float y = 0)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent?.transform);
        // Set after SetParent, which keeps the world position, so that x and y end up relative to
        // the parent.
        child.transform.localPosition = new Vector3(x, y, 0);
        return child;
    }

    /// <summary>The page that the scene's UIManager shows.</summary>
    public static string ShownPage() => Enumerable.Range(0, UIManager.Instance.transform.childCount)
        .Select(UIManager.Instance.transform.GetChild).Single(page => page.gameObject.activeSelf).name;

    /// <summary>
    /// A blank sprite that carries only a name, so prints can tell sprites apart.
    /// </summary>
    static Sprite Art(string name) => new Sprite { name = name };

    static void BuildCommon()
    {
        var audio = new GameObject("AudioManager");
        audio.AddComponent<AudioManager>()
            .Set("clips", clipNames.Select(clip => new AudioClip { name = clip }).ToArray())
            .Set("musicSource", Child("Music", audio).AddComponent<AudioSource>())
            .Set("soundSource", Child("Sounds", audio).AddComponent<AudioSource>());
        // Each scene gets its own AdAssistant, which AdAssistant.Instance finds through the scene.
        new GameObject("AdAssistant").AddComponent<AdAssistant>();
    }

    static void BuildStartScene()
    {
        BuildCommon();
        new GameObject("FirebaseHandler").AddComponent<FirebaseHandler>()
            .Set("configParameters", new List<DataFromFirebase> { new DataFromFirebase { key = "timeBetweenTwoAds", value = 30 } });
        var pages = new GameObject("Canvas");
        pages.AddComponent<UIManager>();
        // HomePage stays active and LevelPage starts hidden, so ShownPage first reports HomePage.
        Child("HomePage", pages);
        GameObject levelPage = Child("LevelPage", pages);
        levelPage.SetActive(false);

        // As a prefab the button is outside the scene and gets no Awake or Start. Only copies made
        // from it run.
        GameObject button = Host.Prefab(new GameObject("LevelButton"));
        GameObject star = Child("Star", button);
        star.SetActive(false);
        // The Image is on the button's root, while the Star and Number are its children 0 and 1,
        // the layout that Program reads.
        button.AddComponent<LevelButtonController>()
            .Set("passedLevel", Art("level_open"))
            .Set("lockLevel", Art("level_lock"))
            .Set("buttonImage", button.AddComponent<Image>())
            .Set("star", star)
            .Set("levelText", Child("Number", button).AddComponent<Text>());
        // The previous and next buttons sit under LevelPage, so they are hidden whenever that page
        // is.
        new GameObject("StartSceneController").AddComponent<StartSceneController>()
            .Set("previousButton", Child("PreviousButton", levelPage))
            .Set("nextButton", Child("NextButton", levelPage))
            .Set("levelGrid", Host.Prefab(new GameObject("LevelGrid")))
            .Set("levelPrefab", button)
            .Set("gridParent", Child("Grid", levelPage).transform);
    }

    static void BuildLevel()
    {
        BuildCommon();
        new GameObject("GameController").AddComponent<GameController>();
        new GameObject("InputManager").AddComponent<InputManager>();

        var canvas = new GameObject("GameCanvas");
        GameObject pages = Child("Pages", canvas);
        pages.AddComponent<UIManager>();
        Child("GameControlPage", pages);
        GameObject victoryPage = null;
        // All four pages start hidden, leaving GameControlPage as the one shown.
        foreach (string pageName in new[] { "PausePage", "VictoryPage", "AwardPage", "GameOverPage" })
        {
            GameObject page = Child(pageName, pages);
            page.SetActive(false);
            // Remembers VictoryPage so that NextLevelButton is created inside it.
            victoryPage = pageName == "VictoryPage" ? page : victoryPage;
        }
        canvas.AddComponent<GameCanvasController>()
            .Set("nextLevelBtn", Child("NextLevelButton", victoryPage))
            .Set("levelDisplay", Child("LevelDisplay", canvas).AddComponent<Text>());
        // The Dialog holder stays active so DialogMessage wakes up, while its box starts hidden.
        GameObject dialog = Child("Dialog", canvas);
        GameObject dialogBox = Child("DialogBox", dialog);
        dialogBox.SetActive(false);
        dialog.AddComponent<DialogMessage>()
            .Set("dialog", dialogBox)
            .Set("titleText", Child("Title", dialogBox).AddComponent<Text>())
            .Set("messageText", Child("Message", dialogBox).AddComponent<Text>());
        GameObject switchButton = Child("SwitchButton", canvas);
        switchButton.AddComponent<SwitchButtonController>()
            .Set("toMaleCharacterRound", Art("to_male"))
            .Set("toFemaleCharacterRound", Art("to_female"))
            .Set("switchButtonImage", switchButton.AddComponent<Image>());

        // The floor is 40 by 1 and centred at y = -0.5, so its top lies at y = 0.
        var floor = new GameObject("Floor") { layer = GroundLayer };
        floor.transform.localPosition = new Vector3(0, -0.5f, 0);
        floor.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        // The male character at x = -6 is the played one, with its Arrow and Glow shown; the
        // female character stands at x = -5.
        GameObject male = Character(Define.MalePlayerName, "Player1", -6, true);
        GameObject female = Character(Define.FemalePlayerName, "Player2", -5, false);
        // Left to right: gems at x = -3 and -1, then gates at x = 4 and 6.
        Item("MaleGem", -3).AddComponent<DiamondController>().Diamond = DiamondType.Male;
        Item("FemaleGem", -1).AddComponent<DiamondController>().Diamond = DiamondType.Female;
        Gate("MaleGate", 4, GateType.Male);
        Gate("FemaleGate", 6, GateType.Female);

        var camera = new GameObject("Camera");
        // The camera follows both characters.
        camera.AddComponent<ProCamera2D>().CameraTargets.AddRange(new[] { male, female }.Select(character => new CameraTarget { TargetTransform = character.transform }));
        camera.AddComponent<CameraController>()
            .Set("backgroundRender", Child("Background", canvas).AddComponent<Image>())
            .Set("maleBackgroundColor", new Color(0.2f, 0.3f, 0.8f))
            .Set("femaleBackgroundColor", new Color(0.8f, 0.3f, 0.2f));
    }

    /// <summary>A character standing on the floor; its first two children show while it is played.</summary>
    static GameObject Character(string name, string playerID, float x, bool played)
    {
        // Item places the character at y = 0.5 with a box collider; the Player tag marks it for
        // FindGameObjectsWithTag.
        GameObject character = Item(name, x);
        character.tag = "Player";
        // Arrow must be the first child, since Program picks the played character by child 0.
        Child("Arrow", character).SetActive(played);
        Child("Glow", character).SetActive(played);
        character.AddComponent<Rigidbody2D>();
        character.AddComponent<Animator>();
        character.AddComponent<CharacterController>()
            .Set("playerID", playerID)
            .Set("walkingSpeed", 300f)
            .Set("jumpSpeed", 600f)
            .Set("gravityFall", -5f)
            .Set("multipleSpeedFall", 50f)
            .Set("groundLayer", (LayerMask)(1 << GroundLayer))
            .Set("m_GroundCheck", Child("GroundCheck", character, 0, -0.5f).transform)
            .Set("k_GroundedRadius", 0.1f);
        return character;
    }

    public static GameObject Item(string name, float x)
    {
        var item = new GameObject(name);
        // Every item shares the height y = 0.5; only x differs.
        item.transform.localPosition = new Vector3(x, 0.5f, 0);
        item.AddComponent<BoxCollider2D>();
        return item;
    }

    static void Gate(string name, float x, GateType gateType)
    {
        GameObject gate = Item(name, x);
        // Program reads this Animator's isOpen bool to print whether the gate is open.
        gate.AddComponent<Animator>();
        gate.AddComponent<GateController>()
            .Set("gateType", gateType)
            .Set("bottomPos", Child("Bottom", gate, 0, -0.2f).transform);
    }

    /// <summary>What Unity's physics sends when two colliders start to overlap: each side hears of the other.</summary>
    public static void Touch(GameObject a, GameObject b)
    {
        // Each side passes its first Collider2D. An object without one sends null.
        a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
        b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
    }
}
