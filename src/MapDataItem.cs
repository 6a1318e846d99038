/// <summary>
/// Serializable record of an object's name, 2D position and rotation angles.
/// </summary>
[System.Serializable]
public class MapDataItem
{
    public string name;
    public float posX;
    public float posY;
    public float rotX;
    public float rotY;
    public float rotZ;
}
