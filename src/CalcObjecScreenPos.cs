/*
 * On start, iTween moves the object over 0.6 seconds to a point 3 units along x and 1 unit down in
 * y from where it began. Each frame it also projects its BoxCollider's center to screen space
 * through the current UI camera.
 */
using UnityEngine;

[AddComponentMenu("RPG Kit/Controls/CalcObjecScreenPos")]
public class CalcObjecScreenPos : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Vector3 topos = gameObject.transform.position;
        // These are world-space offsets: a start at (0,0,0) ends at (3,-1,0).
        topos.x += 3;
        topos.y -= 1;
        iTween.MoveTo(gameObject, iTween.Hash("position", topos, "time", 0.6, "delay", 0d));        
    }

    public void OnDisable()
    {
    }


    #region old mode
    public void Update()
    {
        //计算目标屏幕坐标  
        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc == null)
            return;

        Transform tran = bc.transform;
        // The collider center is in local space, so TransformPoint turns it into a world point
        // before projecting.
        Vector3 screenPos = tran.TransformPoint(bc.center);
        screenPos = UICamera.currentCamera.WorldToScreenPoint(screenPos);
    }
    #endregion
}
