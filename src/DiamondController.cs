/*
 * Lets a matching character pick up a diamond: the diamond reports its type to GameController,
 * plays a sound and destroys itself.
 */
using UnityEngine;
using Fireboy;

public class DiamondController : MonoBehaviour
{
    [SerializeField] DiamondType diamond;
    bool isCollected = false;

    public DiamondType Diamond { get => diamond; set => diamond = value; }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Guards against a second trigger in the same frame, since Destroy only takes effect at
        // the end of the frame.
        if (isCollected)
        {
            return;
        }

        string objectName = collision.gameObject.name;
        if ((Diamond == DiamondType.Male && objectName == Define.MalePlayerName)
            || (Diamond == DiamondType.Female && objectName == Define.FemalePlayerName)
            || (Diamond == DiamondType.All))
        {
            Singleton<GameController>.Instance.OnDiamondCollected.Invoke(diamond);
            SingletonMonoBehaviour<AudioManager>.Instance.Shot("diamond_collected");
            isCollected = true;
            Destroy(gameObject);
        }
    }
}
