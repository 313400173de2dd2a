/*
 * Reads and writes level files with BinaryFormatter. SaveData copies a LevelDataStorer's objects
 * and spawn into a LevelData and writes it, and LoadData reads it back through LevelDataBinder.
 * LevelData is the root object of every file.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public static class EditorSaveSystem
{
    public static void SaveData(LevelDataStorer dataStorage, string path)
    {
        BinaryFormatter bFormatter = new BinaryFormatter();
        // FileMode.Create replaces any existing file at the path, so saving under an existing
        // level name overwrites that level.
        FileStream ws = new FileStream(path, FileMode.Create);
        LevelData data = new LevelData(dataStorage);

        bFormatter.Serialize(ws, data);
        ws.Close();
    }

    public static LevelData LoadData(string path)
    {
        if (File.Exists(path))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Binder = new LevelDataBinder();
            using FileStream rs = new FileStream(path, FileMode.Open);
            LevelData data = bFormatter.Deserialize(rs) as LevelData;
            return data;
        }
        else
        {
            Debug.LogError($"Save file not found in {path}");
            // A missing file logs an error and returns null, and callers such as HasEndPortal
            // treat null as having no data.
            return null;
        }
    }
}

/// <summary>
/// Restricts deserialization of level files to the level data types.
/// </summary>
public sealed class LevelDataBinder : SerializationBinder
{
    static readonly HashSet<string> allowedTypes = new HashSet<string>
    {
        "LevelData",
        "SerializableObject",
        "SerializableObject[]",
        "SerializableQuaternion",
        "System.Single",
        "System.Single[]"
    };

    public override System.Type BindToType(string assemblyName, string typeName)
    {
        // Returning null for an allowed name lets the formatter resolve the type itself, and any
        // other name stops deserialization with an exception.
        if (allowedTypes.Contains(typeName))
            return null;
        throw new SerializationException("Type not allowed in level file: " + typeName);
    }
}

[System.Serializable]
public class LevelData
{
    public SerializableObject[] objects;
    public float[] playerSpawn;
    public LevelData (LevelDataStorer data)
    {
        objects = data.objects;
        playerSpawn = data.playerSpawn;
    }
}
