using System;
using System.Linq;
using System.Threading;
using Fireboy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the host's part for one short play, as Unity's player would: the level select, Level0
/// from its first steps to Victory, and back home. It prints what the screen would show.
/// </summary>
public static class Program
{
    /// <summary>
    /// The played character is the one whose first child (the Arrow made in Scenes.Character) is
    /// active. First throws if no character shows it.
    /// </summary>
    static CharacterController Played() => Object.FindObjectsOfType(typeof(CharacterController)).Cast<CharacterController>()
        .First(character => character.transform.GetChild(0).gameObject.activeSelf);

    static void ShowLevelSelect()
    {
        // Music is the AudioSource child that Scenes.BuildCommon adds under AudioManager; the name
        // printed is the clip last set on it.
        Console.WriteLine("Page: " + Scenes.ShownPage() + ", music: " + GameObject.Find("Music").GetComponent<AudioSource>().clip.name);
        foreach (string button in new[] { "PreviousButton", "NextButton" })
        {
            // Find sees only active objects, so a button that is deactivated, or that sits under a
            // hidden page, prints as hidden.
            Console.WriteLine("  " + button + (GameObject.Find(button) != null ? " shown" : " hidden"));
        }
        for (int level = 0; level < 3; level++)
        {
            // Relies on the level buttons being named Level0, Level1, and so on. Otherwise Find
            // gives null and the next line throws.
            GameObject button = GameObject.Find("Level" + level);
            // Child 0 is the Star and child 1 the Number text, in the order the LevelButton prefab
            // in Scenes.BuildStartScene creates them.
            Console.WriteLine("  Level" + level + ": sprite " + button.GetComponent<Image>().sprite.name
                + ", number '" + button.transform.GetChild(1).GetComponent<Text>().text + "'"
                + (button.transform.GetChild(0).gameObject.activeSelf ? ", star" : ""));
        }
    }

    static void ShowPlay(string step)
    {
        CharacterController played = Played();
        Console.WriteLine(step + ": " + played.name + " (" + SwitchButtonController.Instance.playerID + ") velocity "
            + played.GetComponent<Rigidbody2D>().velocity + ", state " + played.MyState);
    }

    static void ShowLevel()
    {
        // LevelDisplay is looked up twice. When it is inactive or destroyed, Find gives null and
        // the label prints as gone.
        Console.WriteLine("Page: " + Scenes.ShownPage() + ", label: " + (GameObject.Find("LevelDisplay") != null ? "'" + GameObject.Find("LevelDisplay").GetComponent<Text>().text + "'" : "gone")
            + ", gems left: male " + GameController.Instance.MaleDiamond + ", female " + GameController.Instance.FemaleDiamond
            + ", gates: male " + (GameObject.Find("MaleGate").GetComponent<Animator>().GetBool("isOpen") ? "open" : "closed")
            + ", female " + (GameObject.Find("FemaleGate").GetComponent<Animator>().GetBool("isOpen") ? "open" : "closed")
            + ", state " + GameController.Instance.State);
    }

    /// <summary>
    /// Stands in for physics: the character is moved onto the gem, then the gate, and each time
    /// both sides get OnTriggerEnter2D through Scenes.Touch.
    /// </summary>
    static void Collect(string character, string gem, string gate)
    {
        GameObject player = GameObject.Find(character);
        player.transform.position = GameObject.Find(gem).transform.position;
        Scenes.Touch(player, GameObject.Find(gem));
        player.transform.position = GameObject.Find(gate).transform.position;
        Scenes.Touch(player, GameObject.Find(gate));
        Console.Write(character + " took its gem and reached its gate. ");
        ShowLevel();
    }

    public static void Main()
    {
        Scenes.Open("StartScene");
        // The first Step runs Start on the behaviours of the newly built start scene.
        Host.Step();
        // Remote Config fetches on another thread and answers on the main thread in a frame.
        for (int wait = 0; wait < 100 && AdAssistant.Instance.timeBetweenTwoAds == 0; wait++)
        {
            // The sleep gives the fetch thread time. The loop stops after 100 tries of 20 ms each,
            // about two seconds.
            Thread.Sleep(20);
            // Each Step first runs the work that ContinueWithOnMainThread queued for the main
            // thread.
            Host.Step();
        }
        // If the wait ran out, this prints 0.
        Console.WriteLine("Remote Config: timeBetweenTwoAds = " + AdAssistant.Instance.timeBetweenTwoAds);
        Console.WriteLine("Page: " + Scenes.ShownPage());

        Console.WriteLine("-- Start pressed");
        ((StartSceneController)Object.FindObjectOfType(typeof(StartSceneController))).OnStartButtonController();
        Host.Step();
        ShowLevelSelect();

        Console.WriteLine("-- Level0 clicked");
        // The click handler is called directly with an empty event, as no event system runs here.
        GameObject.Find("Level0").GetComponent<LevelButtonController>().OnPointerClick(new PointerEventData());
        Host.Step();
        ShowLevel();

        InputManager.Instance.OnArrowPress(1);
        // Five frames with the arrow held, so the velocity printed next reflects movement.
        Host.Step(5);
        ShowPlay("Right arrow held");
        InputManager.Instance.OnArrowExit(1);
        Host.Step();
        ShowPlay("Released");
        InputManager.Instance.OnJumpButtonPress();
        Host.Step();
        ShowPlay("Jump pressed");
        InputManager.Instance.OnJumpButtonExit();
        // The jump button is released before the switch, so the next frame sees both changes
        // together.
        SwitchButtonController.Instance.OnSwitchButtonController();
        Host.Step();
        ShowPlay("Switched");
        // The label printed next assumes that these 100 frames add up to two seconds of game time.
        Host.Step(100);
        Console.Write("Two seconds later. ");
        ShowLevel();

        // The male character collects first, then the female. The state is printed after each.
        Collect(Define.MalePlayerName, "MaleGem", "MaleGate");
        Collect(Define.FemalePlayerName, "FemaleGem", "FemaleGate");
        // OnWinFinish is sent by hand, since the stub Animator plays no animation and raises no
        // events.
        GameObject.Find(Define.MalePlayerName).SendMessage("OnWinFinish");
        Console.Write("Win animation ended. ");
        ShowLevel();

        Console.WriteLine("-- Home pressed");
        ((GameCanvasController)Object.FindObjectOfType(typeof(GameCanvasController))).OnHomeBtnPressed();
        Host.Step();
        ((StartSceneController)Object.FindObjectOfType(typeof(StartSceneController))).OnStartButtonController();
        Host.Step();
        ShowLevelSelect();
    }
}
