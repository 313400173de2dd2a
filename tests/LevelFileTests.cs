/*
 * Checks EditorSaveSystem's level files directly, without menus. A LevelDataStorer saved to a path
 * loads back as LevelData with the same spawn and objects. A file holding another serialized type
 * makes LoadData throw SerializationException.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class LevelFileTests : GameTest
{
    [Fact]
    public void SavedLevelLoadsBackWithItsObjectsAndSpawn()
    {
        // The first object uses the four-argument constructor, so only the second has a special id
        // (7) to check.
        var storer = new LevelDataStorer
        {
            objects = new[]
            {
                new SerializableObject(new Vector2(1, 2), new Vector2(3, 1), Quaternion.Euler(0, 0, 90), 0),
                new SerializableObject(new Vector2(-4, 0.5f), Vector2.one, Quaternion.identity, 4, 7)
            },
            playerSpawn = new[] { 2f, -1f }
        };
        string path = Path.Combine(dataPath, "a.level");
        EditorSaveSystem.SaveData(storer, path);

        LevelData data = EditorSaveSystem.LoadData(path);

        Assert.Equal(new[] { 2f, -1f }, data.playerSpawn);
        Assert.Equal(2, data.objects.Length);
        Assert.Equal((1f, 2f, 3f, 1f, 0), (data.objects[0].xPos, data.objects[0].yPos, data.objects[0].xScale, data.objects[0].yScale, data.objects[0].objId));
        // The stored rotation is cast back to a Quaternion. A 90 degree turn about z reads back as
        // 90 to three decimal places.
        Assert.Equal(90, ((Quaternion)data.objects[0].rotation).eulerAngles.z, 3);
        Assert.Equal((4, 7), (data.objects[1].objId, data.objects[1].specialId));
    }

    [Fact]
    public void FileHoldingAnotherTypeIsRefused()
    {
        string path = Path.Combine(dataPath, "other.level");
        using (var file = File.Create(path))
            new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string> { "not a level" });

        Assert.Throws<SerializationException>(() => EditorSaveSystem.LoadData(path));
    }
}
