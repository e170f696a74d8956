using UnityEngine;

/// <summary>
/// One hit of a cell-space sweep (IMBMap.CircleCast / Circle2LineCast). transform is the owner
/// passed to the cast, point and normal are in cells, distance is how far the centre travelled.
/// </summary>
public class MyRaycastHit2D
{
    public Collider2D collider;
    public Transform transform;
    public Vector2 point;
    public Vector2 normal;
    public float distance;
}
