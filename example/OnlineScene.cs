// The "Online Levels" scene: the level editor with its level files, and the shared levels.
using System.Collections.Generic;
using ChromaCore.Game;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Block prefabs by level file id: name, size, resizable, activator.</summary>
    static readonly (string name, float w, float h, bool resizable, bool activator)[] BlockKinds =
    {
        ("Block", 1, 1, true, false), ("Ice", 1, 1, true, false), ("Door", 1, 3, false, true),
        ("End", 1, 1, false, false), ("Key", 0.5f, 0.5f, false, true), ("Button", 1, 0.25f, false, true),
        ("Spike", 0.5f, 0.5f, false, false), ("Lava", 1, 1, true, false), ("Box", 1, 1, false, false)
    };

    static GameObject EditorBlock(string name, float w, float h, bool resizable, bool activator, GameObject line)
    {
        GameObject block = Block(name, null, 0, 0, w, h);
        if (resizable) block.GetComponent<SpriteRenderer>().drawMode = SpriteDrawMode.Tiled;
        Block info = Add<Block>(block);
        info.blockName = name;
        info.resisable = resizable;
        info.isActivator = activator;
        Set(Add<DrawSelectionBox>(block), "linePrefab", line);
        Add<Dragger>(block);
        switch (name)
        {
            case "Door": block.tag = "Door"; Add<Door>(block); break;
            case "End": Add<LevelEnd>(block); break;
            case "Key": block.tag = "PlaytestReenable"; Add<Key>(block); break;
            case "Button": Add<ButtonObj>(block); Add<Animator>(block); break;
            case "Spike": case "Lava": Add<Obstacle>(block); break;
            case "Box": block.tag = "PlaytestReposition"; Add<Rigidbody2D>(block); Add<Box>(block); break;
        }
        return Engine.Prefab(block);
    }

    static void OnlineLevels()
    {
        CameraWithSounds();
        GameObject canvas = Obj("Canvas", ui: true);
        SceneM sceneM = Fade(canvas);
        Loader();

        GameObject line = Obj("Selection Line");
        Add<LineRenderer>(line);
        Engine.Prefab(line);
        GameObject[] blockSet = System.Array.ConvertAll(BlockKinds, k => EditorBlock(k.name, k.w, k.h, k.resizable, k.activator, line));
        GameObject spawn = EditorBlock("Player Spawn", 1, 1, false, false, line);
        spawn.tag = "AntiDelete";
        spawn.GetComponent<Block>().limit = true;
        spawn.GetComponent<BoxCollider2D>().isTrigger = true;
        GameObject player = Engine.Prefab(Player(null, null));

        GameObject level = Obj("Level", tag: "LevelObject");
        GameObject editor = Obj("Editor", tag: "EditorManager");
        EditorCore core = Add<EditorCore>(editor);
        EditorTester tester = Add<EditorTester>(editor);
        EditorMenus menus = Add<EditorMenus>(editor);
        core.objParent = level.transform;
        core.blocks = System.Array.ConvertAll(blockSet, b => b.GetComponent<Block>());
        System.Array.Resize(ref core.blocks, blockSet.Length + 1);
        core.blocks[blockSet.Length] = spawn.GetComponent<Block>();
        tester.player = player;
        tester.levelObj = level;

        GameObject tools = Obj("Tools", canvas, ui: true);
        Set(core, "selectedText", Text("Selected Block Text", tools));
        GameObject properties = Obj("Properties", tools, ui: true);
        Set(core, "pName", Text("Property Name", properties));
        Set(core, "pRot", Text("Property Rotation", properties));
        Set(core, "pPos", Text("Property Position", properties));
        Toggle collision = Add<Toggle>(Obj("Collision Toggle", properties, ui: true));
        collision.onValueChanged.AddListener(on => core.ChangeObjectProperty(0));
        Set(core, "pCollision", collision);
        Set(core, "pSpecialId", Field("Special Id", properties));
        core.editorUiElements = new List<GameObject> { Obj("Build Tools", tools, ui: true), Obj("Select Tools", tools, ui: true) };
        core.buildCursor = new Texture2D(32, 32);

        menus.sceneManager = sceneM;
        menus.escMenu = Obj("Escape Menu", canvas, active: false, ui: true);
        ButtonObject("Close Level", menus.escMenu, menus.CloseLevel);
        menus.tools = tools;
        menus.tText = Text("Tools Text", canvas, "Hide Tools");

        GameObject selector = Obj("Selector Canvas", ui: true);
        menus.selectorMenu = selector;
        GameObject save = Obj("Save");
        LevelDataStorer storer = Add<LevelDataStorer>(save);
        LevelSaver saver = Add<LevelSaver>(save);
        menus.storer = storer;
        saver.storage = storer;
        storer.saver = saver;
        storer.blockSet = blockSet;
        storer.levelObj = level;
        Set(storer, "spawnObj", spawn);
        storer.sCanvas = selector;
        storer.nameField = Field("Level Name Field", selector);
        storer.sLevelText = Text("Selected Level Text", selector);
        ButtonObject("Create Level", selector, storer.CreateLevel);
        ButtonObject("Load Level", selector, () => { storer.LoadLevel(); menus.SetEditorState(true); });
        ButtonObject("Delete Level", selector, storer.DeleteLevel);
        ButtonObject("Upload Level", selector, storer.UploadLevel);

        ListController list = Add<ListController>(Obj("Level List", selector, ui: true));
        list.ContentPanel = Obj("Content", list.gameObject, ui: true);
        list.dataStorer = storer;
        GameObject item = Obj("Level Item", ui: true);
        Text("Name", item);
        LevelButton levelButton = Add<LevelButton>(item);
        Add<Button>(item).onClick.AddListener(levelButton.SelectLvl);
        list.ListItemPrefab = Engine.Prefab(item);
        storer.listController = list;

        SharedLevels(canvas, selector, menus, blockSet, player);
        SystemCanvas();
    }

    /// <summary>The account, upload and shared level parts; filled in with the online issue.</summary>
    static void SharedLevels(GameObject canvas, GameObject selector, EditorMenus menus, GameObject[] blockSet, GameObject player) { }
}
