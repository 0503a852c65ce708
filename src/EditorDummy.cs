/*
 * Draws a colored cube or sphere gizmo at this object's position in the Scene view, visible even
 * when the object is not selected.
 */
using UnityEngine;

public class EditorDummy : MonoBehaviour
{
    public enum GizmoType
    {
        Cube,
        Sphere,
        WireCube,
        WireSphere
    };

    public GizmoType type;
    public Color color = Color.red;
    public float size = 0.5f;

    /// <summary>
    /// size is a cube's edge but a sphere's radius: at 0.5 the cube is 0.5 wide and the sphere 1.0.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = color;

        switch (type)
        {
            case GizmoType.Cube:
                Gizmos.DrawCube(transform.position, new Vector3(size, size, size));
                break;
            case GizmoType.Sphere:
                Gizmos.DrawSphere(transform.position, size);
                break;
            case GizmoType.WireCube:
                Gizmos.DrawWireCube(transform.position, new Vector3(size, size, size));
                break;
            case GizmoType.WireSphere:
                Gizmos.DrawWireSphere(transform.position, size);
                break;
            default:
                break;
        }
    }
}
