using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests : SceneTest
{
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
        Assert.Equal("LevelPage", ShownPage());
        Assert.Equal(new[] { true, false, false, false }, ShownGridPages());
        Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(10, GameObject.Find("Grid").transform.GetChild(i).childCount));
        Assert.Null(GameObject.Find("PreviousButton"));
        Assert.NotNull(GameObject.Find("NextButton"));

        for (int page = 0; page < 3; page++) controller.OnArrowButtonClick(1);
        Assert.Equal(new[] { false, false, false, true }, ShownGridPages());
        Assert.NotNull(GameObject.Find("PreviousButton"));
        Assert.Null(GameObject.Find("NextButton"));

        controller.OnArrowButtonClick(-1);
        Assert.Equal(new[] { false, false, true, false }, ShownGridPages());
        Assert.Equal("btn_click", LastSound());
    }
}
