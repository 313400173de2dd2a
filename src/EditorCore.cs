/*
 * Runs the level editor. It tracks the mode (build, select or move) and the chosen block, and on
 * left clicks it spawns blocks under objParent, draws resizable ones as rectangles, or picks the
 * object under the cursor. Each frame it reads keys for delete, rotate, copy and paste, refreshes
 * the property panel for the selection and sets the cursor. Selection shows through each object's
 * DrawSelectionBox, and Dragger reads currentMode so that dragging works only in move mode. UI
 * buttons call ChangeMode, selectCurrentObject and ChangeObjectProperty, which need the serialized
 * UI references and a non-empty blocks array.
 */
using ChromaCore.Game;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditorCore : MonoBehaviour
{
    public Transform objParent;

    /// <summary>
    /// Index into blocks of the block that left clicks build, set through selectCurrentObject.
    /// </summary>
    public int selected;
    public GameObject selectedObj;
    public enum Mode
    {
        build,
        select,
        move,
    }
    public Vector2 startDrawPos;

    public Block[] blocks;

    public Mode currentMode;

    public Transform clipboardLocation;

    bool drawing = false;

    /// <summary>
    /// Holds a reference to a scene object, not a copy. Pasting clones that object as it stands at
    /// that moment, and once it is destroyed Unity's null check makes the clipboard count as empty.
    /// </summary>
    GameObject clipboard;

    [SerializeField]
    TMP_Text selectedText;

    [SerializeField]
    TMP_Text pName;
    [SerializeField]
    TMP_Text pRot;
    [SerializeField]
    TMP_Text pPos;
    [SerializeField]
    Toggle pCollision;
    [SerializeField]
    TMP_InputField pSpecialId;
    /// <summary>
    /// Index 0 is shown only in build mode and index 1 only in select mode (see ChangeMode).
    /// </summary>
    public List<GameObject> editorUiElements;

    public Texture2D buildCursor;

    private void Start()
    {
        // Starts in build mode with the first block chosen, so blocks must hold at least one
        // entry.
        ChangeMode(1);
        selectCurrentObject(0);
    }
    private void Update()
    {
        // Redone every frame so the panel follows moves, rotations and collider changes made by
        // dragging or by other code.
        if (selectedObj != null)
            refreshProperties(selectedObj, true);

        if(Input.anyKey)
            OnKeyPressed();

        // GameObject.Find sees only active objects, so the build cursor shows only while no active
        // Selector Canvas exists; otherwise the default cursor is restored.
        if(currentMode == Mode.build && GameObject.Find("Selector Canvas") != true)
        {
            Cursor.SetCursor(buildCursor, new Vector2(16, 16), CursorMode.Auto);
        }
        else
        {
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
        
    }
    private void OnKeyPressed()
    {
        //Left Click
        if (Input.GetKeyDown(KeyCode.Mouse0) && currentMode == Mode.build && EventSystem.current.IsPointerOverGameObject() != true)
        {
            // A limited block is placed only while no object named as its instantiated clone
            // exists. Instantiate appends (Clone) to the prefab's name, so one placed copy blocks
            // further placement.
            if (blocks[selected].limit == false || GameObject.Find(blocks[selected].gameObject.name + "(Clone)") != true)
            {
                if (blocks[selected].resisable == true)
                {
                    // Resizable blocks are sized by dragging, and the coroutine keeps running
                    // until the button is released.
                    StartCoroutine(DrawRect());
                }
                else
                {
                    // Converting to Vector2 drops the z from ScreenToWorldPoint, so spawned blocks
                    // sit at z 0.
                    Vector2 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    spawnObject(blocks[selected].gameObject, worldPos, Quaternion.identity);
                }
            }
        }
        if (Input.GetKeyDown(KeyCode.Mouse0) && currentMode == Mode.select && EventSystem.current.IsPointerOverGameObject() != true)
        {
            selectObject(Input.mousePosition);
        }

        //Delete
        if (Input.GetKeyDown(KeyCode.Delete))
        {
            if (selectedObj != null)
            {
                // Objects tagged AntiDelete cannot be removed.
                if (selectedObj.tag != "AntiDelete")
                {
                    Destroy(selectedObj);
                    // A screen point far from any placed object normally hits no collider.
                    // selectObject then takes its no-hit branch, clearing selectedObj and hiding
                    // the id field.
                    selectObject(new Vector2(-999999, -9999999));
                }
            }
        }

        //Rotate
        if (Input.GetKeyDown(KeyCode.R))
        {
            if (selectedObj != null)
            {
                // Each press turns the object 90 degrees about z, so four presses bring it back to
                // the start.
                selectedObj.transform.Rotate(0, 0, 90);
            }
        }
        //Copy Object

        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.C))
        {
            if(selectedObj != null)
            {
                CopyObject(selectedObj);
            }
        }
        //Paste Object

        if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyDown(KeyCode.V))
        {
            if (clipboard != null)
            {
                PasteObject();
            }
        }
    }

    public void ChangeMode(int id)
    {
        // Ids 0, 1 and 2 map to select, build and move; any other id changes nothing.
        switch (id)
        {
            case 0:
                currentMode = Mode.select;
                editorUiElements[0].SetActive(false);
                editorUiElements[1].SetActive(true);
                //Select Mode
                break;
            case 1:
                currentMode = Mode.build;
                editorUiElements[0].SetActive(true);
                editorUiElements[1].SetActive(false);
                //Build Mode
                break;
            case 2:
                currentMode = Mode.move;
                editorUiElements[0].SetActive(false);
                editorUiElements[1].SetActive(false);
                //Move Mode
                break;
            default:
                break;
        }
    }
    public IEnumerator DrawRect()
    {
        // Spawns the chosen block at the press point and resizes it every frame while the left
        // button stays held. Afterwards it removes the block if it ended too thin.
        drawing = true;
        Vector2 scale = new Vector2(0, 0);
        Vector3 startDrawPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        GameObject cubeObject = spawnObject(blocks[selected].gameObject, startDrawPos, Quaternion.identity);


        // Each pass yields until frame end, so input is re-read once per frame until the button is
        // released.
        while (Input.GetKey(KeyCode.Mouse0))
        {
            // With left Alt held, the block stays centred on the press point at z -5 while its
            // size follows the drag distance.
            if (Input.GetKey(KeyCode.LeftAlt))
            {
                Vector3 currentDrawPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                cubeObject.transform.position = new Vector3(startDrawPos.x, startDrawPos.y, -5);
                // Scale is start minus current, so dragging right or up gives negative components.
                scale = new Vector2(startDrawPos.x - currentDrawPos.x, startDrawPos.y - currentDrawPos.y);

                if (cubeObject.GetComponent<SpriteRenderer>().drawMode == UnityEngine.SpriteDrawMode.Tiled)
                {
                    // Dividing by the local scale makes the drawn size match the drag in world
                    // units: a 4-unit drag at scale 2 sets size 2, which is drawn 4 units wide.
                    Vector2 tmpVector = new Vector2(scale.x / cubeObject.transform.localScale.x, scale.y / cubeObject.transform.localScale.y);
                    cubeObject.GetComponent<SpriteRenderer>().size = tmpVector;
                }
                else
                {
                    cubeObject.transform.localScale = scale;
                }

                yield return new WaitForEndOfFrame();
            }
            else
            {
                Vector3 currentDrawPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // Without Alt the block is centred between the press point and the cursor and
                // pushed 10 units along the camera's forward axis, so its edges follow the two
                // corners of the drag.
                cubeObject.transform.position = (startDrawPos + currentDrawPos) / 2 + Camera.main.transform.forward * 10;
                scale = new Vector2(startDrawPos.x - currentDrawPos.x, startDrawPos.y - currentDrawPos.y);

                if (cubeObject.GetComponent<SpriteRenderer>().drawMode == UnityEngine.SpriteDrawMode.Tiled)
                {
                    Vector2 tmpVector = new Vector2(scale.x / cubeObject.transform.localScale.x, scale.y / cubeObject.transform.localScale.y);
                    cubeObject.GetComponent<SpriteRenderer>().size = tmpVector;
                }
                else
                {
                    cubeObject.transform.localScale = scale;
                }

                yield return new WaitForEndOfFrame();
            }
            
        }
        // Either axis inside (-0.1, 0.1] removes the block: a drag of 0.05 by 3 units is
        // destroyed, while one of 0.2 by 3 stays.
        if (scale.x <= 0.1f && scale.x > -0.1f || scale.y <= 0.1f && scale.y > -0.1f)
            Destroy(cubeObject);
        drawing = false;
    }
    void selectObject(Vector2 pos)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(pos);

        // A zero-direction raycast tests only the colliders at that point.
        RaycastHit2D hit = Physics2D.Raycast(worldPos, Vector2.zero);
        if (hit.collider != null)
        {
            // Any collider hit must carry DrawSelectionBox and Block, since both are read without
            // a check. The previous selection's outline is hidden first.
            if (selectedObj != null)
                selectedObj.GetComponent<DrawSelectionBox>().enable = false;
            selectedObj = hit.collider.gameObject;
            selectedObj.GetComponent<DrawSelectionBox>().enable = true;
            // Only activators show the id field, filled from the Key, ButtonObj or Door component
            // matching blockName; other names leave the field's text unchanged.
            if (selectedObj.GetComponent<Block>().isActivator)
            {
                pSpecialId.gameObject.SetActive(true);
                switch (selectedObj.GetComponent<Block>().blockName)
                {
                    case "Key":
                        pSpecialId.text = selectedObj.GetComponent<Key>().id.ToString();
                        break;
                    case "Button":
                        pSpecialId.text = selectedObj.GetComponent<ButtonObj>().id.ToString();
                        break;
                    case "Door":
                        pSpecialId.text = selectedObj.GetComponent<Door>().id.ToString();
                        break;
                }
            }
            else
            {
                pSpecialId.gameObject.SetActive(false);
            }
        }
        else
        {
            if (selectedObj != null)
                selectedObj.GetComponent<DrawSelectionBox>().enable = false;
            selectedObj = null;
            pSpecialId.gameObject.SetActive(false);
        }
    }
    GameObject spawnObject(GameObject spawnObj, Vector2 position, Quaternion rotation)
    {
        // Every spawned object is parented to objParent and starts with its outline hidden, so
        // only selectObject turns outlines on.
        GameObject tmpObj = Instantiate(spawnObj, position, rotation);
        tmpObj.transform.SetParent(objParent);

        tmpObj.GetComponent<DrawSelectionBox>().enable = false;
        return tmpObj;
    }
    public void selectCurrentObject(int id)
    {
        selected = id;
        // id must index blocks, and the label shows that block's name.
        selectedText.text = blocks[id].blockName;
    }
    private void refreshProperties(GameObject obj, bool bypass = false)
    {
        pName.text = obj.GetComponent<Block>().blockName;
        pPos.text = $"Position: {Mathf.Round(obj.transform.position.x)} {Mathf.Round(obj.transform.position.y)}";
        pRot.text = $"Rotation: {obj.transform.eulerAngles.z}";
        // The toggle shows solid collision, which is the inverse of isTrigger.
        pCollision.isOn = !obj.GetComponent<Collider2D>().isTrigger;

        // The panel hides the collision toggle for Player Spawn, so it cannot be changed from
        // there.
        if(obj.GetComponent<Block>().blockName == "Player Spawn")
        {
            pCollision.gameObject.SetActive(false);
        }
        else
        {
            pCollision.gameObject.SetActive(true);
        }
    }
    public void ChangeObjectProperty(int id)
    {
        if(id == 0) //Collision
        {
            // Requires a selection; turning the toggle on makes the collider solid.
            selectedObj.GetComponent<Collider2D>().isTrigger = !pCollision.isOn;
        }
        if (id == 1) //Special IDs
        {
            // Empty or non-numeric text leaves the id as it is.
            if (!int.TryParse(pSpecialId.text, out int specialId)) return;
            // Names other than Key, Button and Door ignore the id.
            switch (selectedObj.GetComponent<Block>().blockName)
            {
                case "Key":
                    selectedObj.GetComponent<Key>().id = specialId;
                    break;
                case "Button":
                    selectedObj.GetComponent<ButtonObj>().id = specialId;
                    break;
                case "Door":
                    selectedObj.GetComponent<Door>().id = specialId;
                    break;
            }
        }
    }
    void CopyObject(GameObject target)
    {
        clipboard = target;
        Debug.Log("Copied object to clipboard!");
    }
    void PasteObject()
    {
        // As when building, a block with a placement limit is not placed again while one stands:
        // the copied one does.
        if (clipboard.GetComponent<Block>().limit) return;
        // The copy appears under the cursor with the source's rotation. Its scale and components
        // come from the cloned source, including the outline child that DrawSelectionBox.Start
        // replaces.
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        spawnObject(clipboard, worldPos, clipboard.transform.rotation);

        Debug.Log("Pasted object!");
    }
}
