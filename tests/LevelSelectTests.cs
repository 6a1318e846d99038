/*
 * Drives the start scene's level-select screen through its controller and level buttons, and
 * checks which objects are active after each call. LevelSelectTests pages the forty-level grid
 * with the arrow handler. OpenLevelTests reads each button's sprite, number and star, and clicks
 * buttons to see which scene loads. A passed level is marked by a PlayerPrefs entry named after
 * its scene and set to 1. The screen is reopened after setting that entry and before the buttons
 * are read again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : SceneTest
{
    /// <summary>
    /// Returns one flag per child of Grid, true where that page object is active, so index 0 is the
    /// first page.
    /// </summary>
    static bool[] ShownGridPages()
    {
        Transform grid = GameObject.Find("Grid").transform;
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i).gameObject.activeSelf).ToArray();
    }

    [Fact]
    public void FortyLevelsMakeFourPagesThatTheArrowsPageThrough()
    {
        Scenes.Open("StartScene");
        var controller = Find<StartSceneController>();
        AudioSource music = GameObject.Find("Music").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("Background_music", music.clip.name);

        controller.OnStartButtonController();
        Assert.Equal("LevelPage", Scenes.ShownPage());
        Assert.Equal(new[] { true, false, false, false }, ShownGridPages());
        // Ten buttons under each of the four pages make up the forty levels.
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(10, GameObject.Find("Grid").transform.GetChild(i).childCount));
        // GameObject.Find skips inactive objects, so null here means the previous arrow is hidden
        // on the first page.
        Assert.Null(GameObject.Find("PreviousButton"));
        Assert.NotNull(GameObject.Find("NextButton"));

        // Three forward clicks move from page 0 to page 3, the last page, where the next arrow
        // hides and the previous one shows.
        for (int page = 0; page < 3; page++) controller.OnArrowButtonClick(1);
        Assert.Equal(new[] { false, false, false, true }, ShownGridPages());
        Assert.NotNull(GameObject.Find("PreviousButton"));
        Assert.Null(GameObject.Find("NextButton"));

        controller.OnArrowButtonClick(-1);
        Assert.Equal(new[] { false, false, true, false }, ShownGridPages());
        Assert.Equal("btn_click", LastSound());
    }
}

public class OpenLevelTests : SceneTest
{
    /// <summary>
    /// Child 0 is the star, active only for a passed level, and child 1 holds the number text,
    /// which is empty on a locked level.
    /// </summary>
    static (Sprite sprite, string number, bool star) Button(int level)
    {
        Transform button = GameObject.Find("Level" + level).transform;
        return (button.GetComponent<Image>().sprite, button.GetChild(1).GetComponent<Text>().text, button.GetChild(0).gameObject.activeSelf);
    }

    /// <summary>
    /// Calls the button's click handler directly with a fresh event rather than going through the
    /// event system.
    /// </summary>
    static void Click(int level) => GameObject.Find("Level" + level).GetComponent<LevelButtonController>().OnPointerClick(new PointerEventData());

    static void OpenLevelSelect()
    {
        Scenes.Open("StartScene");
        Find<StartSceneController>().OnStartButtonController();
        Host.Step();
    }

    [Fact]
    public void PassedOpenAndLockedLevelsShowAndOnlyOpenOnesLoad()
    {
        OpenLevelSelect();
        Assert.Equal(("level_open", "1", false), (Button(0).sprite.name, Button(0).number, Button(0).star));
        Assert.Equal(("level_lock", "", false), (Button(1).sprite.name, Button(1).number, Button(1).star));
        // A locked button loads nothing, so the start scene stays active.
        Click(1);
        Assert.Equal("StartScene", SceneManager.GetActiveScene().name);
        Click(0);
        Assert.Equal("Level0", SceneManager.GetActiveScene().name);

        // Marking Level0 as passed turns its star on and opens Level1, while Level2 stays locked.
        PlayerPrefs.SetInt("Level0", 1);
        OpenLevelSelect();
        Assert.Equal(("level_open", "1", true), (Button(0).sprite.name, Button(0).number, Button(0).star));
        Assert.Equal(("level_open", "2", false), (Button(1).sprite.name, Button(1).number, Button(1).star));
        Assert.Equal(("level_lock", "", false), (Button(2).sprite.name, Button(2).number, Button(2).star));
        Click(1);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }
}
