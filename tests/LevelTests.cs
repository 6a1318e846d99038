/*
 * Plays Level0 through its controllers: input, the switch button, gems, gates, traps, the in-game
 * canvas and the revive flow. Each test gets a fresh scene, because the base constructor clears
 * the engine and player preferences before this constructor opens Level0, steps once and looks up
 * both characters by their Define names. Most checks call a handler directly, or use Touch and
 * SendMessage for contacts and animation ends. They then read velocities, CharacterState,
 * GameController state, the shown page, Time.timeScale and the last sound. A gem must be taken
 * before its gate opens, and both gates together end the level.
 */
using System;
using System.IO;
using System.Linq;
using Fireboy;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using CharacterController = Fireboy.CharacterController;

/// <summary>Level0 as the start builds it: two characters on a floor, a gem and a gate each.</summary>
public class LevelTests : SceneTest
{
    /// <summary>
    /// The Level0 characters; they are looked up again whenever a test reopens the scene, since
    /// reopening replaces them.
    /// </summary>
    GameObject male, female;

    public LevelTests()
    {
        Scenes.Open("Level0");
        // One step runs the scene's set-up before the characters are looked up.
        Host.Step();
        male = GameObject.Find(Define.MalePlayerName);
        female = GameObject.Find(Define.FemalePlayerName);
    }

    static Vector2 Velocity(GameObject character) => character.GetComponent<Rigidbody2D>().velocity;

    static CharacterState State(GameObject character) => character.GetComponent<CharacterController>().MyState;

    static GameCanvasController Canvas() => Find<GameCanvasController>();

    /// <summary>
    /// Places a trap named after its type, for example BlueTrap, and sets its TrapController's
    /// trapType; the trap object is returned so a test can Touch it.
    /// </summary>
    static GameObject AddTrap(TrapType trapType)
    {
        GameObject trap = Scenes.Item(trapType + "Trap", 2);
        trap.AddComponent<TrapController>().Set("trapType", trapType);
        return trap;
    }

    /// <summary>
    /// Takes each gem before touching its gate, the order a gate needs in order to open; with both
    /// gates entered the level is won.
    /// </summary>
    void TakeGemsAndEnterGates()
    {
        Scenes.Touch(male, GameObject.Find("MaleGem"));
        Scenes.Touch(female, GameObject.Find("FemaleGem"));
        Scenes.Touch(male, GameObject.Find("MaleGate"));
        Scenes.Touch(female, GameObject.Find("FemaleGate"));
    }

    [Fact]
    public void LabelFadesAndButtonsPauseResumeAndChangeScene()
    {
        Assert.Equal("Level 1", GameObject.Find("LevelDisplay").GetComponent<Text>().text);
        // After 100 steps the level label has faded out and is no longer active, so Find returns
        // null.
        Host.Step(100);
        Assert.Null(GameObject.Find("LevelDisplay"));

        Canvas().OnPauseBtnPress();
        Assert.Equal((0f, "PausePage"), (Time.timeScale, Scenes.ShownPage()));
        Canvas().OnResumeBtnPress();
        Assert.Equal((1f, "GameControlPage"), (Time.timeScale, Scenes.ShownPage()));

        // Next from Level0 loads Level1, and Replay reloads the current scene, whose label reads
        // one more than the scene number.
        Canvas().OnNextLevelBtnPressed();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Canvas().OnReplayBtnPressed();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal("Level 2", GameObject.Find("LevelDisplay").GetComponent<Text>().text);
        Canvas().OnHomeBtnPressed();
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LastLevelHidesTheNextButton()
    {
        // Level39 is the fortieth and last level, so its victory page has no next button.
        Scenes.Open("Level39");
        Assert.Equal("Level 40", GameObject.Find("LevelDisplay").GetComponent<Text>().text);
        UIManager.Instance.ShowPage("VictoryPage");
        Assert.Null(GameObject.Find("NextLevelButton"));
    }

    [Fact]
    public void ActiveCharacterWalksBothWaysStopsAndJumpsFromTheGround()
    {
        InputManager input = InputManager.Instance;
        // Walking speed is 6 units per second, and localScale.x turns the character to face the
        // direction of the walk.
        input.OnArrowPress(1);
        Host.Step();
        Assert.Equal((new Vector2(6, 0), CharacterState.Move, 1f), (Velocity(male), State(male), male.transform.localScale.x));
        // Pressing left before releasing right leaves left as the held arrow, so the male walks at
        // -6 and faces left.
        input.OnArrowPress(-1);
        input.OnArrowExit(1);
        Host.Step();
        Assert.Equal((new Vector2(-6, 0), -1f), (Velocity(male), male.transform.localScale.x));
        input.OnArrowExit(-1);
        Host.Step();
        Assert.Equal((Vector2.zero, CharacterState.Idle), (Velocity(male), State(male)));

        // The jump gives only the active male an upward speed of 12, and the inactive female stays
        // idle.
        input.OnJumpButtonPress();
        Host.Step();
        Assert.Equal((new Vector2(0, 12), CharacterState.Jump, "male_jump"), (Velocity(male), State(male), LastSound()));
        Assert.Equal((Vector2.zero, CharacterState.Idle), (Velocity(female), State(female)));

        male.transform.position = new Vector3(-6, 5, 0);
        male.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Host.Step();
        Assert.Equal(Vector2.zero, Velocity(male));
    }

    [Fact]
    public void InactiveCharacterKeepsFallingAndNobodyMovesOutsidePlaying()
    {
        // Arrow input does not reach the inactive female: her horizontal speed of 3 is cleared,
        // while her fall speed of -4 is kept.
        female.GetComponent<Rigidbody2D>().velocity = new Vector2(3, -4);
        InputManager.Instance.OnArrowPress(1);
        Host.Step();
        Assert.Equal((new Vector2(0, -4), CharacterState.Idle), (Velocity(female), State(female)));

        // In Wait both characters are stopped completely.
        GameController.Instance.State = GameState.Wait;
        Host.Step();
        Assert.Equal((Vector2.zero, Vector2.zero), (Velocity(male), Velocity(female)));
    }

    [Fact]
    public void ElevatorCarriesTheCharacterStandingOnIt()
    {
        // The platform sits at (10, -0.5), on the ground layer and tagged Elevator, so the male at
        // (10, 0.5) stands on it.
        var lift = new GameObject("Lift");
        GameObject platform = Scenes.Child("Platform", lift, 10, -0.5f);
        platform.tag = "Elevator";
        platform.layer = Scenes.GroundLayer;
        platform.AddComponent<BoxCollider2D>();
        male.transform.position = new Vector3(10, 0.5f, 0);
        Host.Step();
        // Standing on an Elevator-tagged platform makes the platform's parent the character's
        // parent.
        Assert.Equal(lift.transform, male.transform.parent);

        // Moving Lift from the origin to (0, 3) carries the child male with it, from (10, 0.5) to
        // (10, 3.5).
        lift.transform.position = new Vector3(0, 3, 0);
        Assert.Equal(new Vector3(10, 3.5f, 0), male.transform.position);
        // Lifted well above the platform, the male is released back to the scene root.
        male.transform.position = new Vector3(10, 9, 0);
        Host.Step();
        Assert.Null(male.transform.parent);
    }

    [Fact]
    public void SwitchHandsControlToTheOtherCharacterOnlyWhilePlaying()
    {
        Image button = GameObject.Find("SwitchButton").GetComponent<Image>();
        // One press hands control to Player2: the male's two children hide, the female's show, the
        // button shows to_male, the background is recoloured and the camera follows only her.
        SwitchButtonController.Instance.OnSwitchButtonController();
        Assert.Equal(("Player2", "to_male"), (SwitchButtonController.Instance.playerID, button.sprite.name));
        Assert.Equal((false, false, true, true), (male.transform.GetChild(0).gameObject.activeSelf, male.transform.GetChild(1).gameObject.activeSelf,
            female.transform.GetChild(0).gameObject.activeSelf, female.transform.GetChild(1).gameObject.activeSelf));
        Assert.Equal(new Color(0.8f, 0.3f, 0.2f), GameObject.Find("Background").GetComponent<Image>().color);
        Assert.Equal(female.transform, Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.CameraTargets.Single().TargetTransform);

        // Arrow input now drives the female alone.
        InputManager.Instance.OnArrowPress(1);
        Host.Step();
        Assert.Equal((Vector2.zero, new Vector2(6, 0)), (Velocity(male), Velocity(female)));

        SwitchButtonController.Instance.OnSwitchButtonController();
        Assert.Equal(("Player1", "to_female"), (SwitchButtonController.Instance.playerID, button.sprite.name));
        Assert.Equal(male.transform, Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.CameraTargets.Single().TargetTransform);

        // Outside Playing the switch is ignored and Player1 keeps control.
        GameController.Instance.State = GameState.Wait;
        SwitchButtonController.Instance.OnSwitchButtonController();
        Assert.Equal("Player1", SwitchButtonController.Instance.playerID);
    }

    [Fact]
    public void GemsAreCountedPerKindAndTakenOnceByTheirOwnCharacter()
    {
        Scenes.Open("Level0");
        // Build adds an AllGem before the reopened scene starts, and counts of 1 and 2 show that
        // the AllGem is counted with the female's gems.
        Host.Build(() => Scenes.Item("AllGem", 0).AddComponent<DiamondController>().Diamond = DiamondType.All);
        Host.Step();
        male = GameObject.Find(Define.MalePlayerName);
        female = GameObject.Find(Define.FemalePlayerName);
        Assert.Equal((1, 2), (GameController.Instance.MaleDiamond, GameController.Instance.FemaleDiamond));

        GameObject maleGem = GameObject.Find("MaleGem");
        // A gem ignores the character it does not belong to.
        Scenes.Touch(female, maleGem);
        Assert.Equal((1, 2), (GameController.Instance.MaleDiamond, GameController.Instance.FemaleDiamond));
        DiamondController gem = maleGem.GetComponent<DiamondController>();
        // A second trigger on the gem already taken is ignored: the count falls from 1 to 0, not
        // to -1, and the gem is removed.
        gem.OnTriggerEnter2D(male.GetComponent<Collider2D>());
        gem.OnTriggerEnter2D(male.GetComponent<Collider2D>());
        Assert.Equal((0, "diamond_collected"), (GameController.Instance.MaleDiamond, LastSound()));
        Assert.Null(GameObject.Find("MaleGem"));

        // The male taking the AllGem still lowers the female's count from 2 to 1.
        Scenes.Touch(male, GameObject.Find("AllGem"));
        Assert.Equal(1, GameController.Instance.FemaleDiamond);
    }

    [Fact]
    public void BothGatesOpenWinTheLevel()
    {
        // Console output is captured to check the completion log line, and the previous writer is
        // restored before the asserts.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // With the male gem not yet taken, the male gate stays shut.
        Scenes.Touch(male, GameObject.Find("MaleGate"));
        Assert.False(GameObject.Find("MaleGate").GetComponent<Animator>().GetBool("isOpen"));

        TakeGemsAndEnterGates();
        // Entering both gates stops play, marks both characters Win, saves Level0 as passed and
        // places the female at her gate's first child.
        Assert.Equal((GameState.Wait, CharacterState.Win, CharacterState.Win), (GameController.Instance.State, State(male), State(female)));
        Assert.Equal((1, "win"), (PlayerPrefs.GetInt("Level0"), LastSound()));
        Assert.Equal(GameObject.Find("FemaleGate").transform.GetChild(0).position, female.transform.position);

        // Sending OnWinFinish pauses time and shows the victory page, and the log shows level
        // index 0 as level 1.
        male.SendMessage("OnWinFinish");
        Console.SetOut(console);
        Assert.Equal((0f, "VictoryPage", GameState.Win), (Time.timeScale, Scenes.ShownPage(), GameController.Instance.State));
        Assert.Contains("LevelCompleted (Level = 1)", log.ToString());
    }

    [Fact]
    public void GateOpensForItsOwnCharacterAndClosesWhenItLeaves()
    {
        Scenes.Touch(male, GameObject.Find("MaleGem"));
        Animator gate = GameObject.Find("MaleGate").GetComponent<Animator>();
        // The female touching the male gate leaves it shut, even though the male gem is taken.
        Scenes.Touch(female, gate.gameObject);
        Assert.False(gate.GetBool("isOpen"));
        Scenes.Touch(male, gate.gameObject);
        Assert.Equal((true, "gate_open"), (gate.GetBool("isOpen"), LastSound()));
        // Leaving the gate closes it again.
        gate.gameObject.SendMessage("OnTriggerExit2D", male.GetComponent<Collider2D>());
        Assert.False(gate.GetBool("isOpen"));
        // With the male out of his gate, the female entering hers does not win the level.
        Scenes.Touch(female, GameObject.Find("FemaleGem"));
        Scenes.Touch(female, GameObject.Find("FemaleGate"));
        Assert.Equal(GameState.Playing, GameController.Instance.State);
    }

    [Fact]
    public void TrapsKillByColour()
    {
        // An All trap kills both characters, a Blue trap only the male and a Red trap only the
        // female.
        TrapController all = AddTrap(TrapType.All).GetComponent<TrapController>();
        TrapController blue = AddTrap(TrapType.Blue).GetComponent<TrapController>();
        TrapController red = AddTrap(TrapType.Red).GetComponent<TrapController>();
        Assert.Equal((true, true), (all.CheckDeath(Define.MalePlayerName), all.CheckDeath(Define.FemalePlayerName)));
        Assert.Equal((true, false), (blue.CheckDeath(Define.MalePlayerName), blue.CheckDeath(Define.FemalePlayerName)));
        Assert.Equal((false, true), (red.CheckDeath(Define.MalePlayerName), red.CheckDeath(Define.FemalePlayerName)));
    }

    [Fact]
    public void DeadCharactersComeBackAtTheirLastSafeSpotAfterAWatchedVideo()
    {
        GameObject trap = AddTrap(TrapType.Blue);
        GameObject floor = GameObject.Find("Floor");
        // Twenty stays on the floor at (-4, 0.5) record that spot as the male's last safe
        // position.
        male.transform.position = new Vector3(-4, 0.5f, 0);
        for (int sample = 0; sample < 20; sample++) male.SendMessage("OnTriggerStay2D", floor.GetComponent<Collider2D>());

        // A blue trap leaves the female alive.
        Scenes.Touch(female, trap);
        Assert.Equal(GameState.Playing, GameController.Instance.State);
        male.transform.position = trap.transform.position;
        Scenes.Touch(male, trap);
        Assert.Equal((GameState.Wait, CharacterState.Dead, "dead"), (GameController.Instance.State, State(male), LastSound()));
        // Ending the death animation pauses time and shows the award page, which offers a revive
        // by video.
        male.SendMessage("OnDeathFinish");
        Assert.Equal((0f, "AwardPage"), (Time.timeScale, Scenes.ShownPage()));

        // Yes, with a video that is ready and watched, revives the male: the message shows, and
        // closing it resumes play with the male back at (-4, 0.5) and Idle.
        Canvas().OnYesBtnClicked();
        Assert.Equal("Revived !", GameObject.Find("Message").GetComponent<Text>().text);
        DialogMessage.Instance.OnCloseBtnClicked();
        Assert.Equal((1f, "GameControlPage", GameState.Playing), (Time.timeScale, Scenes.ShownPage(), GameController.Instance.State));
        Assert.Equal((new Vector3(-4, 0.5f, 0), CharacterState.Idle), (male.transform.position, State(male)));
        Assert.Null(GameObject.Find("DialogBox"));
    }

    /// <summary>
    /// Turning off videoReady or videoWatched gives that case's failure message, while null means
    /// the player refuses with No; every case ends on the game over page with play stopped.
    /// </summary>
    [Theory]
    [InlineData("videoReady", "Reward based video ad is not ready yet.")]
    [InlineData("videoWatched", "Video not completed. Fail to revive!")]
    [InlineData(null, null)]
    public void WithoutAWatchedVideoTheLevelIsOver(string missingVideo, string message)
    {
        Scenes.Touch(male, AddTrap(TrapType.All));
        male.SendMessage("OnDeathFinish");
        if (missingVideo == null)
        {
            Canvas().OnNoBtnClicked();
        }
        else
        {
            AdAssistant.Instance.Set(missingVideo, false);
            Canvas().OnYesBtnClicked();
            Assert.Equal(message, GameObject.Find("Message").GetComponent<Text>().text);
            DialogMessage.Instance.OnCloseBtnClicked();
        }
        Assert.Equal((GameState.Wait, "GameOverPage"), (GameController.Instance.State, Scenes.ShownPage()));
    }
}
