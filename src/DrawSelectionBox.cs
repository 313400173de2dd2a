/*
 * Draws a four-corner outline around its object with a child LineRenderer made from a prefab. The
 * outline is redrawn each frame while enable is true and hidden otherwise. EditorCore turns enable
 * on for the selected object and off for the rest. The corners come from the tiled sprite size,
 * from the transform scale, or from customPositions taken as offsets from the object's position.
 */
using UnityEngine;

public class DrawSelectionBox : MonoBehaviour
{
    [SerializeField]
    private GameObject linePrefab;
    private LineRenderer lineRenderer;
    private BoxCollider2D boxCollider2D;
    /// <summary>
    /// When true, customPositions supplies the corners instead of the sprite or the scale, and it
    /// then needs at least four entries.
    /// </summary>
    public bool overridePositions = false;
    public Vector3[] customPositions;
    public bool enable = true;
    private void Start()
    {
        // A pasted copy brings its source's line along; it gets a line of its own below.
        Transform copiedLine = transform.Find(linePrefab.name + "(Clone)");
        if (copiedLine != null) Destroy(copiedLine.gameObject);
        lineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();
        lineRenderer.transform.SetParent(transform);
        lineRenderer.transform.localPosition = Vector3.zero;
    }
    private void Update()
    {
        if (enable)
        {
            HighightBox();
        }
        else
        {
            lineRenderer.enabled = false;
        }
    }
    void HighightBox()
    {
        lineRenderer.enabled = true;
        // Rotation is not applied, so the box stays axis-aligned even after the object is rotated.
        Vector2 pos = transform.position;
        if (overridePositions == false)
        {
            if (GetComponent<SpriteRenderer>().drawMode == UnityEngine.SpriteDrawMode.Tiled)
            {
                // A tiled sprite's drawn size is its size times the scale: size 3 by 1 at scale 2
                // gives a 6 by 2 box, with corners 3 and 1 units either side of the position.
                Vector2 size = new Vector2(GetComponent<SpriteRenderer>().size.x * transform.localScale.x, GetComponent<SpriteRenderer>().size.y * transform.localScale.y);
                // Corners run top-right, top-left, bottom-left, bottom-right around the position.
                Vector3[] positions = new Vector3[4];
                positions[0] = new Vector3(pos.x + size.x / 2, pos.y + size.y / 2, 0);
                positions[1] = new Vector3(pos.x - size.x / 2, pos.y + size.y / 2, 0);
                positions[2] = new Vector3(pos.x - size.x / 2, pos.y - size.y / 2, 0);
                positions[3] = new Vector3(pos.x + size.x / 2, pos.y - size.y / 2, 0);

                lineRenderer.SetPositions(positions);
            }
            else
            {
                // Without tiling the box takes the local scale itself as the object's world size.
                Vector3[] positions = new Vector3[4];
                positions[0] = new Vector3(pos.x + transform.localScale.x / 2, pos.y + transform.localScale.y / 2, 0);
                positions[1] = new Vector3(pos.x - transform.localScale.x / 2, pos.y + transform.localScale.y / 2, 0);
                positions[2] = new Vector3(pos.x - transform.localScale.x / 2, pos.y - transform.localScale.y / 2, 0);
                positions[3] = new Vector3(pos.x + transform.localScale.x / 2, pos.y - transform.localScale.y / 2, 0);

                lineRenderer.SetPositions(positions);
            }  
        }
        else
        {
            Vector3[] positions = new Vector3[4];
            // Custom offsets are added unscaled, so they are in world units.
            positions[0] = new Vector3(pos.x + customPositions[0].x, pos.y + customPositions[0].y, 0);
            positions[1] = new Vector3(pos.x + customPositions[1].x, pos.y + customPositions[1].y, 0);
            positions[2] = new Vector3(pos.x + customPositions[2].x, pos.y + customPositions[2].y, 0);
            positions[3] = new Vector3(pos.x + customPositions[3].x, pos.y + customPositions[3].y, 0);

            lineRenderer.SetPositions(positions);
        }
    }
}
