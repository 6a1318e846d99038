/*
 * Runs the in-level UI: on load it resets time scale, hides the next-level button in the last
 * scene of the build, and shows a "Level N" banner that then fades out. Pause and resume set
 * Time.timeScale and switch pages through UIManager. Going home, replaying and going to the next
 * level are passed as callbacks to AdAssistant.ShowInterstitial. The revive flow needs a ready
 * reward video, calls RebornCharacter when the video completes, and otherwise falls back to the
 * game-over page.
 */
using Firebase.Analytics;
using Firebase.RemoteConfig;
using Ralviza;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GameCanvasController : MonoBehaviour
{
    [SerializeField]
    private GameObject nextLevelBtn;
    [SerializeField]
    private Text levelDisplay;

    void Awake()
    {
        Time.timeScale = 1;
        // The last scene has no successor, so its next-level button is hidden: with 40 scenes,
        // build index 39 gives 39 + 1 == 40.
        if (SceneManager.GetActiveScene().buildIndex + 1 == SceneManager.sceneCountInBuildSettings)
        {
            nextLevelBtn.SetActive(false);
        }
        // Init text level
        // Get the level number
        string levelNumber = SceneManager.GetActiveScene().name.Substring(5);
        // Scene names are expected to be "Level" plus digits, so Substring(5) drops the prefix and
        // the number shown is one-based: "Level0" displays "Level 1"; int.Parse throws on any
        // other name.
        int displayedLevel = int.Parse(levelNumber) + 1;
        levelDisplay.text = "Level " + displayedLevel;
        StartCoroutine(IELevelDisplayDisappear());
    }

    IEnumerator IELevelDisplayDisappear()
    {
        // The banner stays fully visible for 1.5 scaled seconds, then fades out over 0.5 seconds.
        yield return new WaitForSeconds(1.5f);
        float sumTime = 0;
        float fadeTime = .5f;
        while (sumTime < fadeTime)
        {
            // Time.deltaTime is scaled, so the fade stops while the game is paused; Color.Lerp
            // clamps the ratio, which can pass 1 on the last frame.
            sumTime += Time.deltaTime;
            levelDisplay.color = Color.Lerp(Color.white, Color.clear, sumTime / fadeTime);
            yield return null;
        }
        levelDisplay.gameObject.SetActive(false);
    }

    void ShowPage(string pageName)
    {
        UIManager.Instance.ShowPage(pageName);
    }
    void OpenScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    public void OnHomeBtnPressed()
    {
        AdAssistant.Instance.ShowInterstitial(() =>
        {
            // Set time scale so that animation will work correctly
            Time.timeScale = 1;

            EventDispatcher.RemoveRedundancies();

            // Go to start scene
            OpenScene("StartScene");
        });
    }

    public void OnReplayBtnPressed()
    {
        AdAssistant.Instance.ShowInterstitial(() =>
        {
            OpenScene(SceneManager.GetActiveScene().name);
        });
    }

    public void OnNextLevelBtnPressed()
    {
        AdAssistant.Instance.ShowInterstitial(() =>
        {
            // This uses the same name parsing as Awake: "Level3" loads "Level4". The button is
            // hidden in the last scene, so no scene past the build is requested.
            string levelNumber = SceneManager.GetActiveScene().name.Substring(5);
            int nextLevelNumber = int.Parse(levelNumber) + 1;
            string nextLevel = "Level" + nextLevelNumber;
            OpenScene(nextLevel);
        });
    }

    public void OnResumeBtnPress()
    {
        Time.timeScale = 1.0f;

        ShowPage("GameControlPage");
    }

    public void OnPauseBtnPress()
    {
        // A time scale of zero stops scaled updates and WaitForSeconds until OnResumeBtnPress
        // restores it.
        Time.timeScale = 0;

        ShowPage("PausePage");
    }

    public void RebornCharacter()
    {
        Time.timeScale = 1.0f;
        ShowPage("GameControlPage");
        GameController.Instance.RebornCharacter();
    }

    public void OnYesBtnClicked()
    {
        if (!AdAssistant.Instance.isRewardVideoReady())
        {
            DialogMessage.Instance.OpenDialog("Video Reward", "Reward based video ad is not ready yet.", () =>
            UIManager.Instance.ShowPage("GameOverPage"));
        }
        else
        {
            // The first callback runs on a completed video and revives the player; the second runs
            // otherwise and leads to the game-over page.
            AdAssistant.Instance.ShowVideoReward(() =>
            {
                DialogMessage.Instance.OpenDialog("Video Reward", "Revived !", () => RebornCharacter());
            }, () =>
            {
                DialogMessage.Instance.OpenDialog("Video Reward", "Video not completed. Fail to revive!", () =>
                UIManager.Instance.ShowPage("GameOverPage"));
            });
        }
    }

    public void OnNoBtnClicked()
    {
        UIManager.Instance.ShowPage("GameOverPage");
    }
}
