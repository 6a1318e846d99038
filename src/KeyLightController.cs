/*
 * Acts as a switch that may move only while the light most recently reported to it is on and
 * carries this key's configured color.
 */
using Fireboy;
using UnityEngine;

public class KeyLightController : SwitchObject
{
    bool beAchieved;
    [SerializeField] Color color;
    [SerializeField] SpriteRenderer mySprite;
    [SerializeField] LineRendererColor myLineRenderColor;
    LineRendererColor curLineRenderColor;

    /// <summary>
    /// Each call replaces both values, so a later call with false clears the lit state whatever its
    /// color.
    /// </summary>
    public void SetBeAchieve(bool newAchieved, LineRendererColor lineRenderColor)
    {
        beAchieved = newAchieved;
        curLineRenderColor = lineRenderColor;
    }
    [ContextMenu("Update")]
    // Start is called before the first frame update
    void Start()
    {
        mySprite.color = color;
    }

    protected override bool MoveCondition()
    {
        return beAchieved && curLineRenderColor == myLineRenderColor;
    }

}
