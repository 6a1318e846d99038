/*
 * Moves an elevator's parent object back and forth between two points at a fixed speed, and
 * MoveToEnd chooses the destination. Start snaps the elevator onto its parent, puts the parent at
 * the start point and picks the sprite whose color string matches the enum. ShowBorder turns every
 * border object on or off together.
 */
using System.Collections.Generic;
using UnityEngine;
using Fireboy;

[System.Serializable]
public class ElevatorSprite
{
    public string color;
    public Sprite sprite;
}

public class ElevatorController : MonoBehaviour
{
    [SerializeField] [Tooltip("use for switch object to control")] string id;
    [SerializeField] Transform start; //  startpoint to end point
    [SerializeField] Transform end; //  from startpoint to end point
    [SerializeField] float speed;
    bool moveToEnd = false;
    public bool MoveToEnd { get => moveToEnd; set => moveToEnd = value; }
    public string Id { get => id; set => id = value; }

    public List<ElevatorSprite> elevatorSprites;
    [SerializeField] SpriteRenderer primitiveSprite;
    [SerializeField] List<GameObject> borders;
    Transform parentTrans;
    [SerializeField] ElevatorColor elevatorColor = ElevatorColor.Yellow;

    [ContextMenu("Update")]
    void Start()
    {
        ShowBorder(false);

        parentTrans = this.transform.parent; //  Get parent object
        this.transform.localPosition = Vector3.zero;
        //  start in the first position
        parentTrans.position = start.position;

        //  Setting the right sprite for elevator color
        for (int i = 0; i < elevatorSprites.Count; i++)
        {
            // Compares against the enum's name. If several entries match, the last one wins; if
            // none match, the sprite is left as it was.
            if (elevatorSprites[i].color == elevatorColor.ToString())
            {
                primitiveSprite.sprite = elevatorSprites[i].sprite;
            }
        }
    }
    
    public void ShowBorder(bool isShow)
    {
        for (int i = 0; i < borders.Count; i++)
        {
            borders[i].SetActive(isShow);
        }
    }

    //  Because the elevator affects the physical system -> fixedUpdate
    public void FixedUpdate()
    {
        // Distance covered per physics step: speed 2 with a fixedDeltaTime of 0.02 gives 0.04
        // units. MoveTowards stops exactly at the target without overshooting it.
        float step = speed * Time.fixedDeltaTime;

        if (MoveToEnd)
        {
            // The Vector2 result is widened back to a Vector3 with z set to 0.
            parentTrans.position = Vector2.MoveTowards(parentTrans.position, end.position, step);
        }
        else
        {
            parentTrans.position = Vector2.MoveTowards(parentTrans.position, start.position, step);
        }
    }
}
