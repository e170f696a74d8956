/*
 * Drives a panning game camera from touch and mouse gestures read in LateUpdate through
 * mouseTouch. A drag becomes a shift in the x-z plane, rotated by fAngle. The shift is applied
 * only while it keeps the focal point in view and near enough. A refused drag that turns away
 * records a position, and an iTween glides the camera back there when the touch ends. A double tap
 * switches between a high and a low view. Accepted drags also toggle mDetectObjects by frustum
 * visibility.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class GameCamera : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so Instance returns null before any GameCamera wakes, and the last one to wake
	/// wins.
	/// </summary>
	static GameCamera s_Instance = null;
	
	public static GameCamera Instance()
	{
		return s_Instance;
	}
	
	void Awake() {
		s_Instance = this;
	}
	
	
    // Custom controls.
	public MouseTouchControl mouseTouch = new MouseTouchControl(true);
	public Camera m_CmpCamera; 
	
    public LayerMask layerMask = 1;		// use to cast a ray from the camera

    public float distance = 15;
    public float height = 16;
    public float heightDamping = 2;
    public float rotationDamping = 3;
    public bool m_bIsMoveViewMode = false;
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
    public GameObject ObjTerrain;	
	
	/// <summary>
	/// Used as the focal point's y and the camera height in the high view, not as a distance.
	/// </summary>
	private const float MAX_DISTANCE = 20;
	/// <summary>
	/// Largest step a single drag may move the camera while the candidate position is inside
	/// mFocalRadius.
	/// </summary>
	private const float MIN_DISTANCE = 5;
	private const float MIN_HEIGHT = 5;
	public Transform mFocalPoint;
	/// <summary>
	/// Set when a drag is refused for turning away, while mVMoveBackPos keeps the camera position
	/// from the first such refusal.
	/// </summary>
	private bool mbIsMoveBack = false;
	private Vector3 mVMoveBackPos = Vector3.zero;
	public GameObject[] mDetectObjects = null;
	
		
	
    void Start()
    {
    }
	
	
	/// <summary>
	/// Any BoxCollider counts as UI, so the component checks below only matter for objects without
	/// one.
	/// </summary>
	bool IsUIHitInject(GameObject ObjClider) {
	    if(ObjClider.GetComponent<BoxCollider>()){
	    	return true;
	    }
        else if(ObjClider.GetComponent<UIButton>() != null) {
            return true;
        }
        else if(ObjClider.GetComponent<UIInput>() != null) {
            return true;
        }
        else if(ObjClider.GetComponent<UIScrollBar>() != null) {
            return true;
        }
        else if(ObjClider.GetComponent<UIDragScrollView>() != null) {
            return true;
        }
        return false;
	}
	
	    
    IEnumerator MovedViewToNormalEvent()
    {
        yield return new WaitForSeconds(0.7f);
    }


    bool ProcessMoveAndTurn()
    {
    	return false;
    }
    
    
    void CloseIfMoved(string name)
    {
	    GameObject ctrl = MyGui.GetCtrlEx(name);
	    if (!ctrl)
	    {
	    	return;
	    }		    
	    ctrl.SetActive(false);
    }

    void LateUpdate()
    { 
    	Vector3 vDrag = Vector3.zero;
    	
    	// determine what we should do
        if (mouseTouch.Started(ref vDrag))
		{
   		}
        if (mouseTouch.Ended(ref vDrag))
		{
			// The glide back starts before the multi-touch early return below, so it runs however
			// many fingers ended the gesture.
			if(mbIsMoveBack){
        	iTween.MoveTo(this.gameObject, iTween.Hash("position", mVMoveBackPos, "time", 0.6, "delay", 0.0));
				mbIsMoveBack = false;				
			}
    	
        	if (Input.touchCount > 1) 
            {
                return;
            }
		    
		    if (mouseTouch.IsSingleTouch())
			{
			}
			
			else if (mouseTouch.IsDoubleTouch())
			{
				// Toggles only when move-view mode is off and the main camera carries no iTween
				// component.
				if (!m_bIsMoveViewMode 
				    && ((Camera.main.gameObject.GetComponent<iTween>()) == null)
				    )
				{				
				    // High to low sets focal height and height to 15 and pitch to 21 degrees,
				    // while low to high uses 20 and 30. Yaw and roll are read from this object's
				    // transform and written to the main camera.
				    if(mViewMode == VIEW_MODE.VIEW_MODE_HIGH){
				    	mViewMode = VIEW_MODE.VIEW_MODE_LOW;
				    	Vector3 vTemp = mFocalPoint.position;
						vTemp.y = 15;
						mFocalPoint.position = vTemp;
						height = 15;
				    	Vector3 vTempAngle = new Vector3(21 ,transform.eulerAngles.y,transform.eulerAngles.z);
			        	Camera.main.transform.eulerAngles = vTempAngle;
				    }
				    else{
				    	mViewMode = VIEW_MODE.VIEW_MODE_HIGH;
				    	Vector3 vTemp = mFocalPoint.position;
						vTemp.y = MAX_DISTANCE;
						mFocalPoint.position = vTemp;
						height = MAX_DISTANCE;
				    	Vector3 vTempAngle = new Vector3(30 ,transform.eulerAngles.y,transform.eulerAngles.z);
			        	Camera.main.transform.eulerAngles = vTempAngle;				    						    	
				    }
                }
			}		    		
		}
		else if (mouseTouch.Moved(ref vDrag))
		{
			if (!IsCanMove() )
			{
				return;
			}
			
			// Each accepted drag frame refreshes which detect objects are active and closes the
			// building check window.
			TestObjectsInPlanes();
			CloseIfMoved("window_buildingcheck");			
			// Drags are ignored while an iTween component is on this object, such as during the
			// glide back.
			if(!(gameObject.GetComponent<iTween>())){
				Vector3 vPreviewPos = transform.position;
				float ax = -1 * vDrag.x * dragSpeed;
				float ay = -1 * vDrag.y * dragSpeed;			
				
				// For a horizontal drag, the step is the squared scaled offset along fAngle+180
				// for positive x and along fAngle otherwise. At fAngle 45, dragSpeed 0.06 and
				// vDrag.x 10, ax is -0.6, fDis 0.36, and the shift is about -0.25 in both x and z.
				if(Mathf.Abs(vDrag.y) < float.Epsilon){//竖直值为0时判定为横方向拉动
					if(vDrag.x > 0){
						float fDis = ax*ax;						
						float fAngel = fAngle + 180;
						ax = fDis * Mathf.Cos((fAngel * Mathf.PI)/180);
						ay = fDis * Mathf.Sin((fAngel * Mathf.PI)/180);						
					}else{
						float fDis = ax*ax;						
						float fAngel = fAngle;
						ax = fDis * Mathf.Cos((fAngel * Mathf.PI)/180);
						ay = fDis * Mathf.Sin((fAngel * Mathf.PI)/180);
					}
					vPreviewPos.x += ax;
					vPreviewPos.z += ay;
					
				}else if (Mathf.Abs(vDrag.x) < float.Epsilon){	//横方向值为0时判定为垂直方向拉动
					// For a vertical drag, the step is the unsquared size of the scaled y offset.
					// It points along fAngle+270 for positive y and fAngle+90 otherwise, so
					// vDrag.y 10 at fAngle 45 shifts by about +0.42 in x and -0.42 in z.
					if(vDrag.y > 0){
						float fAngel = fAngle + 270;	
						float ad = -1 * ay;		
													
						ax = ad * Mathf.Cos((fAngel * Mathf.PI)/180);
						ay = ad * Mathf.Sin((fAngel * Mathf.PI)/180);							
					}else{
						float fAngel = fAngle + 90;
						float ad = ay;
						
						ax = ad * Mathf.Cos((fAngel * Mathf.PI)/180);
						ay = ad * Mathf.Sin((fAngel * Mathf.PI)/180);							
					}
					vPreviewPos.x += ax;
					vPreviewPos.z += ay;
					
				}else{
					float fAngel = fAngle;
					// Atan only spans -90 to 90 degrees, so 180 is added when ax is negative to
					// recover second- and third-quadrant directions before fAngle rotates them.
					// The step is the squared drag length, so ax 0.3 and ay 0.4 move 0.25.
					float fTnAngel = Mathf.Atan(ay/ax) * 180 /Mathf.PI;
					if(ay < 0 && ax < 0){	//三象限
						fTnAngel += 180;
					}if(ay > 0 && ax < 0){	//二象限
						fTnAngel += 180 ;
					}
					fAngel += fTnAngel;
					
					float fDis = ax*ax + ay*ay;									
					ax = fDis * Mathf.Cos((fAngel * Mathf.PI)/180);
					ay = fDis * Mathf.Sin((fAngel * Mathf.PI)/180);
					
					if(Mathf.Abs(ay) - Mathf.Abs(ax) < float.Epsilon){
						vPreviewPos.x += ax;
						vPreviewPos.z += ay;
					}else{
						vPreviewPos.x += ax;
						vPreviewPos.z += ay;						
					}
				}

				// This is the angle between the camera's forward and the direction from the
				// candidate position to the focal point.
				float av = Vector3.Angle(transform.forward, mFocalPoint.position - vPreviewPos);
				if(av < mAngleLimit ){
					//当前点与焦点的距离
					float br = Vector3.Distance(vPreviewPos,mFocalPoint.position);
					// Inside the focal radius, a move is kept only if shorter than MIN_DISTANCE.
					// Outside the radius, it is kept only if it brings the camera closer to the
					// focal point.
					if(br < mFocalRadius){
						//当前点在焦点范围内
						if(Vector3.Distance(transform.position,vPreviewPos) < MIN_DISTANCE){
							//小于最小距离时 不改变视角
							transform.position = vPreviewPos;
							mbIsMoveBack = false;
						}
					}else{
						float bb = Vector3.Distance(transform.position,mFocalPoint.position);
						if(br < bb){
							//离焦点接近 改变视角
							transform.position = vPreviewPos;
							mbIsMoveBack = false;								
						}	
					}
				}else{
					//超出当前摄像机旋转方向范围
					float av2 = Vector3.Angle(transform.forward, mFocalPoint.position - transform.position);					
					// Past the angle limit, a move still counts if it shrinks that angle compared
					// with the current position, under the same distance rules.
					if(av < av2){
						float br = Vector3.Distance(vPreviewPos,mFocalPoint.position);
						if(br < mFocalRadius){
							if(Vector3.Distance(transform.position,vPreviewPos) < MIN_DISTANCE){
								//小于最小距离时 不改变视角
								transform.position = vPreviewPos;
							}
						}else{
							float bb = Vector3.Distance(transform.position,mFocalPoint.position);
							if(br < bb){
								//离焦点接近 改变视角
								transform.position = vPreviewPos;
								mbIsMoveBack = false;								
							}	
						}
					}else{	//速度太快
						// Otherwise the drag turns away. The first refusal saves the current
						// position for the glide back, and only short moves inside the radius
						// still apply.
						if(!mbIsMoveBack){
							mVMoveBackPos = transform.position;
							mbIsMoveBack = true;
						}
						float br = Vector3.Distance(vPreviewPos,mFocalPoint.position);
						if(br < mFocalRadius){
							if(Vector3.Distance(transform.position,vPreviewPos) < MIN_DISTANCE){
								transform.position = vPreviewPos;
							}
						}
					}
										
				}
			}
		}
        
    }

	void TestObjectsInPlanes()
	{
		// Entries whose collider bounds touch the main camera's frustum are activated and the rest
		// are deactivated. The array must be set, and each entry needs a collider.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		for(int i = 0; i < mDetectObjects.Length; i++)
		{
			if(GeometryUtility.TestPlanesAABB(planes,mDetectObjects[i].collider.bounds))
			{
				mDetectObjects[i].SetActive(true);
			}
			else
			{
				mDetectObjects[i].SetActive(false);
			}
		}
	}
    
    #region User Input
   

    /// 加了ui禁止射线检测穿透
    //    判断角色是否能移动,将特殊情况放在这里
    
    bool IsCanMove()
    {
    	//多点触控都视为不能动
    	if (Input.touchCount > 1) 
        {
            // Any multi-touch blocks dragging.
            return false;
        }
	    // A drag is blocked when NGUI's last raycast hit a collider and the hovered object counts
	    // as UI, so panning does not pass through widgets.
	    if (UICamera.lastHit.collider != null && UICamera.hoveredObject != null)
	    {
	        if (IsUIHitInject(UICamera.hoveredObject))
	    	{      
	        	return false;
	    	}
	    }
	    return true;	    
    }
    #endregion
    
    
	public float dragSpeed = 0.06f;
    
	public float fMinView = 20.0f;
	public float fMaxView = 80.0f;
	private int nMouseWheelDistanceRate = 5;
	
	//拉近拉远功能
	void ProcessWheel()
	{
		// Each unit of scroll axis changes field of view by five degrees, clamped to fMinView and
		// fMaxView. A scroll of 0.2 narrows the view by one degree.
		if(Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			float fDelta = Input.GetAxis("Mouse ScrollWheel") * nMouseWheelDistanceRate;
		    float fFov = Camera.main.fieldOfView;
			fFov -= fDelta;
			
			if(fFov <= fMinView)
				fFov = fMinView;
			if(fFov >= fMaxView)
				fFov = fMaxView;
				
		    Camera.main.fieldOfView = fFov;
		}
	}
	
	public Vector3 GetNewBuildingPos()
	{
		// Five units along the camera's facing, including any downward tilt.
		Vector3 vOffset = transform.forward * 5;
		return transform.position + vOffset;
	}
	
    private VIEW_MODE mViewMode = VIEW_MODE.VIEW_MODE_HIGH;
    /// <summary>
    /// Rotation in degrees that turns drag directions into world x-z directions.
    /// </summary>
    public float fAngle = 45;
    public float mFocalRadius = 50;
    /// <summary>
    /// Largest angle, in degrees, between the camera's forward and the focal point that a drag may
    /// reach freely.
    /// </summary>
    public float mAngleLimit = 60;
}
