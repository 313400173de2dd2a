/*
 * Draws the outline of this object's BoxCollider2D with a LineRenderer spawned from a prefab. The
 * outline is rebuilt every frame, so it follows movement, rotation and scale.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DrawBoxCollider2D : MonoBehaviour
{
    [SerializeField] GameObject linePrefab;
    LineRenderer lineRenderer;
    BoxCollider2D boxCollider2D;

    void Start()
    {
        // linePrefab must have a LineRenderer component; the spawned line is parented here and
        // centred on this object.
        lineRenderer = Instantiate(linePrefab).GetComponent<LineRenderer>();

		lineRenderer.transform.SetParent(transform);
		lineRenderer.transform.localPosition = Vector3.zero;
        
        boxCollider2D = GetComponent<BoxCollider2D>();

    }

    void Update() => HighightBox();

    void HighightBox()
    {
        // Corners run from top right anticlockwise in local space: size 2 by 1 gives (1,0.5),
        // (-1,0.5), (-1,-0.5), (1,-0.5) before TransformPoint moves them to world space.
        var points = new Vector3[4];

        points[0] = transform.TransformPoint(new Vector3(boxCollider2D.size.x / 2, boxCollider2D.size.y / 2, 0));
        points[1] = transform.TransformPoint(new Vector3(-boxCollider2D.size.x / 2, boxCollider2D.size.y / 2, 0));
        points[2] = transform.TransformPoint(new Vector3(-boxCollider2D.size.x / 2, -boxCollider2D.size.y / 2, 0));
        points[3] = transform.TransformPoint(new Vector3(boxCollider2D.size.x / 2, -boxCollider2D.size.y / 2, 0));

        lineRenderer.SetPositions(points);
    }
}
