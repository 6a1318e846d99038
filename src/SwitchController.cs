/*
 * Acts as a pressure switch. Any trigger contact sets IsTouch, which slides the sprite down by
 * heightMoving and, through the base class, drives the elevators and fans with the same id. A
 * linked sibling is pressed along with this one. Both are released only when this switch's contact
 * list and the sibling's list are empty. The sprite is chosen from elevatorSprites by matching the
 * enum name of switchColor.
 */
using System.Collections.Generic;
using UnityEngine;
using Fireboy;

public class SwitchController : SwitchObject
{
    [SerializeField]
    private SwitchController siblingSwitch;
    /// <summary>
    /// Instance IDs of the colliders now inside; Remove drops one matching entry each time.
    /// </summary>
    private List<int> listIdOfCollisionObject;

    [SerializeField]
    private Transform switchSpritePos;
    [SerializeField]
    private SpriteRenderer switchRender;

    [SerializeField]
    private float speed;
    private Vector2 destination;

    [SerializeField]
    private float heightMoving = 0.2f;

    private bool isTouch;
    public bool IsTouch {
        get { return isTouch; }
        set { isTouch = value; }
    }

    [SerializeField]
    private ElevatorColor switchColor = ElevatorColor.Yellow;
    public List<ElevatorSprite> elevatorSprites;

    [ContextMenu("Update")]
    void Start()
    {
        // The pressed position is heightMoving below the rest position at zero.
        destination = new Vector2 (0, -heightMoving);
        for (int i = 0; i < elevatorSprites.Count; i++) {
            // Matches the enum name against the string field; if several entries match, the last
            // one wins.
            if (elevatorSprites[i].color == switchColor.ToString()) {
                switchRender.sprite = elevatorSprites[i].sprite;

            }
        }
        
    }

    private void OnEnable()
    {
        // Recreated on every enable, so contacts from before a disable are forgotten.
        listIdOfCollisionObject = new List<int>();
    }

    protected override void FixedUpdate()
    {
        // MoveTowards never overshoots. With speed 1 and fixedDeltaTime 0.02 the step is 0.02, so
        // a travel of 0.2 takes 10 steps.
        var distance = speed * Time.fixedDeltaTime;

        if (IsTouch) {
            switchSpritePos.localPosition = Vector2.MoveTowards(switchSpritePos.localPosition, destination, distance);
        } else {
            switchSpritePos.localPosition = Vector2.MoveTowards(switchSpritePos.localPosition, Vector2.zero, distance);
        }

        // The base step runs after the sprite update, pushing IsTouch to the linked elevators and
        // fans.
        base.FixedUpdate();
    }

    protected override bool MoveCondition()
    {
        return IsTouch;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        listIdOfCollisionObject.Add(collision.GetInstanceID());
        IsTouch = true;

        if (siblingSwitch != null) {
            // Only the sibling's flag is set; its contact list stays unchanged.
            siblingSwitch.isTouch = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        listIdOfCollisionObject.Remove(collision.GetInstanceID());
        if (listIdOfCollisionObject.Count == 0) {
            // The sibling is consulted, so the pair stays pressed while either switch still has
            // contacts.
            if (siblingSwitch == null || siblingSwitch.listIdOfCollisionObject.Count == 0) {
                IsTouch = false;
                if (siblingSwitch != null) {
                    siblingSwitch.isTouch = false;
                }
            }
        }
    }
}
