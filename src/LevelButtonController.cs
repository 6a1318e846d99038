/*
 * Acts as a level-select button, using PlayerPrefs keys "Level<n>" (1 means passed, and a missing
 * key reads as 0) to pick its sprite and label, and loads scene "Level<n>" on click only when the
 * previous level's key is set. MyLevel has to be assigned before Start runs, as
 * StartSceneController does right after instantiating.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelButtonController : MonoBehaviour, IPointerClickHandler
{
    private int myLevel;

    [SerializeField]
    private Sprite passedLevel;
    [SerializeField]
    private Sprite lockLevel;
    [SerializeField]
    private Image buttonImage;
    [SerializeField]
    private GameObject star;
    [SerializeField]
    private Text levelText;

    public int MyLevel
    {
        get
        {
            return myLevel;
        }
        set
        {
            myLevel = value;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // For level 0 this reads "Level-1", which StartSceneController sets to 1, so the first
        // level is always open.
        int isPreviousLevelPassed = PlayerPrefs.GetInt("Level" + (MyLevel - 1));
        if (isPreviousLevelPassed == 0) return;
        SceneManager.LoadScene("Level" + MyLevel);
    }

    void Start()
    {
        int isPassed = PlayerPrefs.GetInt("Level" + MyLevel);
        int isPreviousLevelPassed = PlayerPrefs.GetInt("Level" + (MyLevel - 1));
        if (isPassed == 1) {
            buttonImage.sprite = passedLevel;
            star.SetActive(true);
            // Labels are one-based: MyLevel 0 shows "1".
            levelText.text = (MyLevel + 1).ToString();
        }
        else if(isPassed == 0 && isPreviousLevelPassed == 1)
        {
            // An unlocked but unpassed level gets the same sprite without the star.
            buttonImage.sprite = passedLevel;
            levelText.text = (MyLevel + 1).ToString();
        }
        else
        {
            buttonImage.sprite = lockLevel;
            levelText.text = string.Empty;
        }
        // Resizes the image to match whichever sprite was just assigned.
        buttonImage.SetNativeSize();
    }
}
