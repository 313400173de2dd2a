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
        TMP_InputField specialId = Field("Special Id", properties);
        specialId.onEndEdit.AddListener(text => core.ChangeObjectProperty(1));
        Set(core, "pSpecialId", specialId);
        core.editorUiElements = new List<GameObject> { Obj("Build Tools", tools, ui: true), Obj("Select Tools", tools, ui: true) };
        core.buildCursor = new Texture2D(32, 32);

        menus.sceneManager = sceneM;
        menus.escMenu = Obj("Escape Menu", canvas, active: false, ui: true);
        ButtonObject("Close Level", menus.escMenu, () => { menus.CloseLevel(); menus.escMenu.SetActive(false); menus.SetTimeBypass(false); });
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

        SharedLevels(canvas, selector, editor, level, blockSet, player);
        SystemCanvas();
    }

    static GameObject Window(string name, GameObject parent, params string[] fields)
    {
        GameObject window = Obj(name, parent, active: false, ui: true);
        foreach (string field in fields) Field(field, window);
        return window;
    }

    static void Open(GameObject parent, GameObject window) => ButtonObject("Open " + window.name, parent, () => window.SetActive(true));

    /// <summary>The account, upload and shared level parts on "LootLocker Manager".</summary>
    static void SharedLevels(GameObject canvas, GameObject selector, GameObject editor, GameObject level, GameObject[] blockSet, GameObject player)
    {
        GameObject manager = Obj("LootLocker Manager");
        LootLockerManager account = Add<LootLockerManager>(manager);
        OnlineLevelManager levels = Add<OnlineLevelManager>(manager);
        OnlineLevelLoader loader = Add<OnlineLevelLoader>(manager);
        OnlineLevelPlayer playing = Add<OnlineLevelPlayer>(manager);

        GameObject online = Obj("Online Canvas", ui: true);
        levels.mainUI = online;
        GameObject loggedOut = Obj("Logged Out Panel", online, ui: true);
        GameObject register = Window("Register Window", online, "Register Email", "Register Password", "Register Name");
        ButtonObject("Register", register, account.Register);
        GameObject login = Window("Login Window", online, "Login Email", "Login Password");
        Toggle remember = Add<Toggle>(Obj("Remember Me", login, ui: true));
        ButtonObject("Log In", login, account.Login);
        GameObject reset = Window("Password Reset Window", online, "Reset Email");
        ButtonObject("Send Reset", reset, account.ResetPassword);
        Open(loggedOut, register);
        Open(loggedOut, login);
        Open(loggedOut, reset);
        GameObject loggedIn = Obj("Logged In Panel", online, active: false, ui: true);
        TMP_Text playerName = Text("Player Name", loggedIn);
        ButtonObject("Log Out", loggedIn, account.LogOut);
        object[] accountFields =
        {
            "registerWindow", register, "registerEmailInput", Get<TMP_InputField>(register, 0), "registerPasswordInput", Get<TMP_InputField>(register, 1),
            "nameInput", Get<TMP_InputField>(register, 2), "loginWindow", login, "loginEmailInput", Get<TMP_InputField>(login, 0),
            "loginPasswordInput", Get<TMP_InputField>(login, 1), "passwordResetWindow", reset, "passwordResetEmailInput", Get<TMP_InputField>(reset, 0),
            "rememberMe", remember, "playerName", playerName, "logInSettings", loggedOut, "managerSettings", loggedIn
        };
        for (int i = 0; i < accountFields.Length; i += 2) Set(account, (string)accountFields[i], accountFields[i + 1]);

        GameObject upload = Obj("Upload Panel", online, active: false, ui: true);
        ButtonObject("Upload", upload, levels.CreateLevelAsset);
        GameObject success = Obj("Success Panel", online, active: false, ui: true);
        Text("Success Text", success);
        ButtonObject("Close Success", success, () => success.SetActive(false));
        GameObject error = Obj("Error Panel", online, active: false, ui: true);
        Text("Error Text", error);
        ButtonObject("Close Error", error, () => error.SetActive(false));

        GameObject list = Obj("Online Level List", active: false, ui: true);
        GameObject page = Obj("Page", tag: "ListPages", ui: true);
        for (int i = 1; i <= 9; i++)
        {
            LevelEntryData entry = Add<LevelEntryData>(Obj("Entry " + i, page, active: false, ui: true));
            entry.nameText = Text("Name", entry.gameObject);
            entry.authorText = Text("Author", entry.gameObject);
            entry.levelIcon = Add<Image>(Obj("Icon", entry.gameObject, ui: true));
            Set(entry, "contextMenu", Obj("Context Menu", entry.gameObject, active: false, ui: true));
        }
        object[] listFields =
        {
            "levelUploadUI", upload, "waitUI", Obj("Wait Panel", online, active: false, ui: true), "successUI", success, "errorUI", error,
            "pagePrefab", Engine.Prefab(page), "ListObj", Obj("List", list, ui: true).transform,
            "LeftArrow", ButtonObject("Left Arrow", list, levels.LoadPreviousPage).gameObject, "RightArrow", ButtonObject("Right Arrow", list, levels.LoadNextPage).gameObject
        };
        for (int i = 0; i < listFields.Length; i += 2) Set(levels, (string)listFields[i], listFields[i + 1]);
        ButtonObject("Refresh", list, levels.RefreshPage);
        // The editor's tools and its level rest while shared levels are browsed and played.
        void ShowEditor(bool show)
        {
            list.SetActive(!show);
            selector.SetActive(show);
            level.SetActive(show);
            editor.GetComponent<EditorCore>().enabled = editor.GetComponent<EditorTester>().enabled = show;
        }
        ButtonObject("Level Editor", list, () => ShowEditor(true));
        ButtonObject("Shared Levels", selector, () => { ShowEditor(false); editor.GetComponent<EditorMenus>().SetEditorState(false); levels.UpdateLevelList(1); });

        GameObject game = Obj("Game", active: false);
        Set(loader, "sCanvas", list);
        Set(loader, "gObject", game);
        Set(loader, "levelObj", Obj("Online Level", game));
        loader.blockSet = blockSet;
        Set(playing, "player", player);
        Set(playing, "gameTransform", game.transform);
        Set(playing, "pauseAnimator", Add<Animator>(Obj("Pause Menu", canvas, ui: true)));
    }

    static T Get<T>(GameObject parent, int child) => parent.transform.GetChild(child).GetComponent<T>();
}
