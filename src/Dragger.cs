/*
 * Lets a placed object be dragged with the mouse, only in the scene named Online Levels and only
 * while EditorCore is in move mode. Mouse-down stores the offset between object and cursor, so the
 * drag keeps the grab point instead of snapping the centre to the cursor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Dragger : MonoBehaviour
{
    private Vector3 _dragOffset;
    private Camera _cam;
    private EditorCore editor;

    private void Awake()
    {
        if (SceneManager.GetActiveScene().name == "Online Levels")
        {
            _cam = Camera.main;
            editor = GameObject.FindGameObjectWithTag("EditorManager").GetComponent<EditorCore>();
        }       
    }

    private void OnMouseDown()
    {
        if (SceneManager.GetActiveScene().name == "Online Levels")
        {
            if (GameObject.FindGameObjectWithTag("EditorManager") && editor.currentMode == EditorCore.Mode.move)
                _dragOffset = transform.position - GetMousePos();
        }          
    }

    private void OnMouseDrag()
    {
        if (SceneManager.GetActiveScene().name == "Online Levels")
        {
            if (GameObject.FindGameObjectWithTag("EditorManager") && editor.currentMode == EditorCore.Mode.move)
                transform.position = GetMousePos() + _dragOffset;
        } 
    }

    private Vector3 GetMousePos()
    {
        var mousePos = _cam.ScreenToWorldPoint(Input.mousePosition);
        // Zeroing z keeps the object on the 2D plane instead of taking the camera's depth.
        mousePos.z = 0;
        return mousePos;
    }
}
