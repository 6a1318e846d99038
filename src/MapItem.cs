/*
 * Copies the object's name, world X and Y position and Euler rotation angles into a new
 * MapDataItem; the Z position is not recorded.
 */
using UnityEngine;

public class MapItem : MonoBehaviour
{
    public MapDataItem GetMapDataItem()
    {
        MapDataItem mapItem = new MapDataItem();
        mapItem.name = this.gameObject.name;
        mapItem.posX = transform.position.x;
        mapItem.posY = transform.position.y;
        Vector3 rotate = transform.rotation.eulerAngles;
        mapItem.rotX = rotate.x;
        mapItem.rotY = rotate.y;
        mapItem.rotZ = rotate.z;

        return mapItem;
    }
}
