/*
 * Moves its transform each frame by 8 × 0.016 times the velocity set in Init, whatever the frame
 * time.
 */
using UnityEngine;

  
public class MBSimpleBullet : MonoBehaviour 
{
    private Vector3 m_velocity;

    public static readonly float FRAME = 0.016f;

    void Start () 
    {
      
    }
      
    public void Init(Vector3 vVelocity)
    {
        m_velocity = vVelocity;
    }

    void Update () 
    {
        transform.position += 8 * FRAME * m_velocity;
    }
}
