/*
 * Builds the paged level-select menu in the start scene. Awake starts the music, creates one grid
 * per page filled with level buttons numbered from 0, shows the first page, and writes the
 * "Level-1" key so that level 0 counts as unlocked. The arrow buttons shift currentIndexPage by
 * their argument, and SetActivePage shows only that page.
 */
using Fireboy;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class StartSceneController : MonoBehaviour
{
    [SerializeField]
    private GameObject previousButton;
    [SerializeField]
    private GameObject nextButton;

    private int pageCount;
    private int currentIndexPage;

    [SerializeField]
    private GameObject levelGrid; // a prefab
    [SerializeField]
    private GameObject levelPrefab; // a prefab
    private GameObject[] pages; // Pages to display
    [SerializeField]
    private Transform gridParent;

    [SerializeField]
    private int maxLevelOnPage = 10; // Max buttons in a page
    [SerializeField]
    private int levelCount = 40; // Number of playable levels

    void SetActivePage()
    {
        // The arrows are hidden at either end, so steps of ±1 keep the index within 0 to pageCount
        // - 1.
        previousButton.SetActive(currentIndexPage != 0);
        nextButton.SetActive(currentIndexPage != pageCount - 1);
        for (int i = 0; i < pageCount; ++i)
            pages[i].SetActive(false);
        pages[currentIndexPage].SetActive(true);
    }

    void Awake()
    {
        AudioManager.Instance.PlayMusic("Background_music");
        currentIndexPage = 0;
        InitLevelPage();
        SetActivePage();
        Time.timeScale = 1.0f;

        // This key is the previous-level flag for level 0, so the first button never shows as
        // locked.
        PlayerPrefs.SetInt("Level-1", 1);
    }

    public void OnStartButtonController()
    {
        AudioManager.Instance.Shot("btn_click");
        UIManager.Instance.ShowPage("LevelPage");
    }

    void InitLevelPage()
    {
        // Ceiling division: 40 levels at 10 per page gives 4 pages, and 41 gives 5; a
        // maxLevelOnPage of zero throws.
        pageCount = levelCount % maxLevelOnPage == 0 ? levelCount / maxLevelOnPage : levelCount / maxLevelOnPage + 1;
        pages = new GameObject[pageCount];
        Debug.Log(pages.Length);
        for (int j = 0; j < pageCount; ++j)
        {
            // Init parent grid
            GameObject parentTmp = Instantiate(levelGrid);
            pages[j] = parentTmp;
            // SetParent keeps the world transform by default, which is why scale and local
            // position are reset afterwards.
            parentTmp.transform.SetParent(gridParent);
            parentTmp.transform.localScale = Vector3.one;
            parentTmp.transform.localPosition = new Vector3(0f, -30f, 0f);
            // Init children
            int maxLevel = Mathf.Min((j + 1) * maxLevelOnPage, levelCount);
            int curLevel = j * maxLevelOnPage;
            for (int i = curLevel; i < maxLevel; ++i)
            {
                GameObject childTmp = Instantiate(levelPrefab);
                childTmp.transform.localScale = new Vector3(1f, 1f, 1f);
                childTmp.name = "Level" + i;
                childTmp.transform.SetParent(parentTmp.transform);
                childTmp.transform.localScale = Vector3.one;
                // The object name and MyLevel both come from i, so the button's PlayerPrefs key
                // and the scene it loads are "Level" + i.
                childTmp.GetComponent<LevelButtonController>().MyLevel = i;
            }
        }
    }

    public void OnArrowButtonClick(int value)
    {
        AudioManager.Instance.Shot("btn_click");
        currentIndexPage += value;
        SetActivePage();
    }
}
