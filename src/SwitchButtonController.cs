/*
 * Swaps which of the "Player"-tagged characters is active, but only during the Playing state. Each
 * press flips isMaleCharacterRound, updates playerID and the button sprite, enables the first two
 * children of one character while disabling them on the others, and tells CameraController to
 * change the background colour. The character list is gathered once in Start, so players created
 * later are not included.
 */
using UnityEngine;
using UnityEngine.UI;
using Fireboy;

public class SwitchButtonController : Singleton<SwitchButtonController>
{
    [SerializeField]
    private Sprite toMaleCharacterRound;
    [SerializeField]
    private Sprite toFemaleCharacterRound;
    [SerializeField]
    private Image switchButtonImage; // Button image

    GameObject[] characters;
    public string playerID = "Player1";

    bool isMaleCharacterRound = true;

    // Use this for initialization
    void Start()
    {
        characters = GameObject.FindGameObjectsWithTag("Player");
    }

    public void OnSwitchButtonController()
    {
        // Presses outside Playing, such as while paused or after game over, leave every piece of
        // state unchanged.
        if(GameController.Instance.State != GameState.Playing) return;
        if (isMaleCharacterRound)
        {
            // Passing false deactivates the male character's children and activates the others'.
            InitWhenSwitchButton(false);
            playerID = "Player2";
            switchButtonImage.sprite = this.toMaleCharacterRound;
        }
        else
        {
            InitWhenSwitchButton(true);
            playerID = "Player1";
            switchButtonImage.sprite = this.toFemaleCharacterRound;
        }
        isMaleCharacterRound = !isMaleCharacterRound;
    }

    void InitWhenSwitchButton(bool isMaleCharacterRound)
    {
        for (int i = 0; i < characters.Length; ++i)
        {
            // Only the object named Define.MalePlayerName follows the flag; every other tagged
            // player gets the opposite.
            if (characters[i].name == Define.MalePlayerName)
            {
                // Each character needs at least two children, or GetChild throws.
                characters[i].transform.GetChild(0).gameObject.SetActive(isMaleCharacterRound);
                characters[i].transform.GetChild(1).gameObject.SetActive(isMaleCharacterRound);
            }
            else
            {
                characters[i].transform.GetChild(0).gameObject.SetActive(!isMaleCharacterRound);
                characters[i].transform.GetChild(1).gameObject.SetActive(!isMaleCharacterRound);
            }
        }
        CameraController.Instance.ChangeBackgroundColor(isMaleCharacterRound);
    }
}
