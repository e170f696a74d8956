/*
 * Gives its GameObject the WALL tag name when the scene starts.
 */
using UnityEngine;
using MB;

public class Wall : MonoBehaviour
{
    void Start()
    {
        this.OnStart();
    }

    void OnStart()
    {
        transform.tag = GameDef.BallTag.WALL.ToString();
        
    }
}
