/*
 * Opens the gate for one player when that player enters the trigger with no diamonds left in
 * GameController for its gate type, and closes it when that player leaves. The player is
 * recognized by GameObject name, and each open or close is reported to GameController. The diamond
 * count is checked only at the moment of entry. Leaving closes the gate whatever the count.
 */
using Fireboy;
using UnityEngine;

public class GateController : MonoBehaviour
{
    Animator anim;
    [SerializeField] GateType gateType;
    GameObject myChar;
    [SerializeField] Transform bottomPos;
    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        string name = collision.gameObject.name;
        if ((gateType == GateType.Male && name == Define.MalePlayerName 
                                        && GameController.Instance.MaleDiamond == 0 )
            || (gateType == GateType.Female && name == Define.FemalePlayerName 
                                            && GameController.Instance.FemaleDiamond == 0))
        {
            myChar = collision.gameObject;
            anim.SetBool("isOpen", true);
            AudioManager.Instance.Shot("gate_open");
            GameController.Instance.OnGateStateChange(gateType, true);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        string name = collision.gameObject.name;
        if ((gateType == GateType.Male && name == Define.MalePlayerName)
            || (gateType == GateType.Female && name == Define.FemalePlayerName))
        {
            myChar = null;
            anim.SetBool("isOpen", false);
            GameController.Instance.OnGateStateChange(gateType, false);

        }
    }

    /// <summary>
    /// Expects a character recorded by an opening entry and not yet cleared by an exit; otherwise
    /// myChar is null.
    /// </summary>
    public void SetPosForChar()
    {
        myChar.transform.position = bottomPos.position;
    }
}
