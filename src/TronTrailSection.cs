/*
 * Holds one trail sample's point, up direction and time. The two-argument constructor leaves upDir
 * at zero.
 */
using UnityEngine;

internal class TronTrailSection
{
    public Vector3 point; //pos
    public Vector3 upDir; //rotation
    public float time; // life time

    public TronTrailSection()
    {
    }

    public TronTrailSection(Vector3 p, float t)
    {
        point = p;
        time = t;
    }
};
