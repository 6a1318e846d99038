/*
 * Runs one level's rules. It counts the diamonds placed in the scene, lowers the counts as they
 * are collected, records gate states and declares a win once both gates are open. Collection, gate
 * and death events arrive through three Action fields that OnEnable subscribes and OnDisable
 * unsubscribes. A win moves gates and characters into their end positions and unlocks the level; a
 * later animation event then pauses the game and shows the victory page. Death pauses the game and
 * shows the award page.
 */
using Firebase.Analytics;
using Fireboy;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : Singleton<GameController>
{
    int maleDiamond;
    int femaleDiamond;

    bool isMaleGateOpen = false;
    bool isFemaleGateOpen = false;
    GameState state;

    public System.Action<DiamondType> OnDiamondCollected;
    public System.Action<GateType, bool> OnGateStateChange;
    public System.Action OnCharacterDeath;

    Fireboy.CharacterController[] characters;
    GateController[] gates;
    public int MaleDiamond { get => maleDiamond; set => maleDiamond = value; }
    public int FemaleDiamond { get => femaleDiamond; set => femaleDiamond = value; }
    public GameState State { get => state; set => state = value; }

    private void OnEnable()
    {
        OnDiamondCollected += CollectedDiamond;
        OnGateStateChange += GateStateChange;
        OnCharacterDeath += LoseGame;

        State = GameState.Playing;

        // Characters and gates are cached once here, so objects added later are not reached by
        // RebornCharacter or WinGame.
        characters = FindObjectsOfType(typeof(Fireboy.CharacterController)) as Fireboy.CharacterController[];
        gates = FindObjectsOfType(typeof(GateController)) as GateController[];
    }

    private void OnDisable()
    {
        OnDiamondCollected -= CollectedDiamond;
        OnGateStateChange -= GateStateChange;
        OnCharacterDeath -= LoseGame;
    }

    void Start()
    {
        //  Controlling ads
        SingletonMonoBehaviour<AdAssistant>.Instance.HideBanner();

        //  Back to normal speed
        Time.timeScale = 1;

        SingletonMonoBehaviour<AudioManager>.Instance.PlayMusic("Background_music");

        //  Initialize gem in the map
        DiamondController[] diamonds = FindObjectsOfType(typeof(DiamondController)) as DiamondController[];

        //  Get diamond
        for (int i = 0; i < diamonds.Length; i++)
        {
            // Any type other than Male, including All, is counted as female.
            if (diamonds[i].Diamond == DiamondType.Male)
            {
                MaleDiamond++;
            }
            else
            {
                FemaleDiamond++;
            }
        }
    }

    void CollectedDiamond(DiamondType diamond)
    {
        // Uses the same split as the count in Start, so collecting an All diamond lowers the
        // female count.
        if (diamond == DiamondType.Male)
        {
            MaleDiamond--;
        }
        else
        {
            FemaleDiamond--;
        }
    }

    void GateStateChange(GateType gateType, bool newState)
    {
        if (gateType == GateType.Male)
        {
            isMaleGateOpen = newState;
        }
        else
        {
            isFemaleGateOpen = newState;
        }

        //  Check all gates were opened
        if (isMaleGateOpen && isFemaleGateOpen)
        {
            WinGame();
        }
    }

    public void RebornCharacter()
    {
        State = GameState.Playing;
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].Reborn();
        }
    }

    void WinGame()
    {
        State = GameState.Wait;
        for (int i = 0; i < gates.Length; i++)
        {
            gates[i].SetPosForChar();
        }

        for (int i = 0; i < characters.Length; i++)
        {
            characters[i].WinGame();
        }

        //  Save the information to realize the unlock the next level
        string levelName = SceneManager.GetActiveScene().name.Substring(5);
        int level = int.Parse(levelName);
        PlayerPrefs.SetInt("Level" + level, 1);
    }

    //  Call from Win Animation's event 
    public void OnEndWinAnimation()
    {
        // Setting timeScale to 0 freezes the level behind the victory page; Start resets it to 1
        // on the next load.
        Time.timeScale = 0;
        SingletonMonoBehaviour<AudioManager>.Instance.Shot("win");
        SingletonMonoBehaviour<UIManager>.Instance.ShowPage("VictoryPage");
        State = GameState.Win;
        FirebaseAnalytics.LogEvent("LevelCompleted", "Level", SceneManager.GetActiveScene().buildIndex);
    }

    void LoseGame()
    {
        Time.timeScale = 0;
        SingletonMonoBehaviour<UIManager>.Instance.ShowPage("AwardPage");
        State = GameState.Wait;
    }
}
