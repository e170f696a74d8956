/*
 * Returns the child of t found by Transform.Find under name, or t itself when name is empty or
 * nothing matches.
 */
using UnityEngine;

public class TransformHelper
{
    public static Transform GetChild(string name, Transform t)
    {
        Transform result = null;
        if (name != string.Empty)
        {
            result = t.Find(name);
        }
        if (result == null)
        {
            result = t;
        }
        return result;
    }
}
