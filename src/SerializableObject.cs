using UnityEngine;

[System.Serializable]
/// <summary>
/// Serialized data to store objects.
/// </summary>
public class SerializableObject
{
    /// <summary>
    /// X position.
    /// </summary>
    public float xPos;
    /// <summary>
    /// Y position.
    /// </summary>
    public float yPos;
    /// <summary>
    /// X scale
    /// </summary>
    public float xScale;
    /// <summary>
    /// Y scale
    /// </summary>
    public float yScale;
    /// <summary>
    /// Object ID (Used to decide when to insantiate which object).
    /// </summary>
    public int objId;
    /// <summary>
    /// The special ID (Key, Door and buttons).
    /// </summary>
    public int specialId;
    /// <summary>
    /// Stored as SerializableQuaternion, which is on the level binder's allowed list.
    /// </summary>
    public SerializableQuaternion rotation;

    /// <summary>
    /// Setup serialized object with its values.
    /// </summary>
    /// <param name="pos">Position it should have (x, y)</param>
    /// <param name="scale">Scale it should have (x, y)</param>
    /// <param name="Rotation">Rotation it should have</param>
    /// <param name="objid">Object identification number</param>
    /// <param name="sId">[Optional] Special ID for Doors, Buttons, Keys</param>
    public SerializableObject(Vector2 pos, Vector2 scale, Quaternion Rotation, int objid = 0, int sId = -1)
    {
        // A Vector3 position passed in loses z here. sId -1 marks no special id.
        xPos = pos.x;
        yPos = pos.y;
        xScale = scale.x;
        yScale = scale.y;
        rotation = Rotation;
        objId = objid;
        specialId = sId;
    }
}
