/*
 * Plays a timed rain of collectable drops and pays out the ones the player touches. StartPlay
 * shows a tip and sets the start flag. FixedUpdate then spawns one effect per timer tick, reading
 * its offset and effect name from row nCurIndex of the windrops table, up to row 48. Spawned
 * effects are tagged BULLET. Update sends the first touch to HandleHitPrize, which raycasts,
 * retags the hit object and grants money or an item depending on its effect name. StopPlay clears
 * the flag and rewinds the row index.
 */
using MB;
using UnityEngine;

public class WinDrops : MonoBehaviour
{
    private bool mIsStart;

    private int mnRadius;

    public MouseTouchControl mouseTouch = new MouseTouchControl(true);

    private Vector2 mvOrigin = Vector2.zero;

    /// <summary>
    /// 轨迹数组
    /// </summary>
    private Vector2[] vtTrack = new Vector2[5];

    /// <summary>
    /// Last table row spawned; rows run from 1 up to and including this one.
    /// </summary>
    private int MaxNum = 48;
    /// <summary>
    /// Next windrops row to spawn; starts at 1.
    /// </summary>
    private int nCurIndex = 1;
    private CTimer mTimer = new CTimer();

    void Start()
    {
        Init(100, new Vector2(0, 1000), 10);
        // Spawn interval of 0.04 for mTimer.
        mTimer.StartUp(0.04f);        
    }

    /// <summary>
    /// Fills vtTrack with the points nRadius left, above, right and below vOrigin, closing on the
    /// left point again; e.g. origin (0,1000) and radius 100 give (-100,1000), (0,1100),
    /// (100,1000), (0,900), (-100,1000).
    /// </summary>
    public void Init(int nRadius, Vector2 vOrigin, int nStep)
    {
        mnRadius = nRadius;
        mvOrigin = vOrigin;
        vtTrack[0].x = vOrigin.x - mnRadius;
        vtTrack[0].y = vOrigin.y;

        vtTrack[1].x = vOrigin.x;
        vtTrack[1].y = vOrigin.y + mnRadius;

        vtTrack[2].x = vOrigin.x + mnRadius;
        vtTrack[2].y = vOrigin.y;

        vtTrack[3].x = vOrigin.x;
        vtTrack[3].y = vOrigin.y - mnRadius;

        vtTrack[4].x = vOrigin.x - mnRadius;
        vtTrack[4].y = vOrigin.y;

    }

    public void Reset()
    {
        nCurIndex = 1;
    }


    [ContextMenu("StopPlay")]
    public void StopPlay()
    {
        mIsStart = false;
        Reset();
    }

    [ContextMenu("Play")]
    public void StartPlay()
    {
        EffectManager.Instance().AddEffectByRecycle("atlas", "rowtips", Vector3.zero, MBMap.EffectRootTrans);
        mIsStart = true;
        GameProcedure.PlaySound("battle_gold1");
        
    }

    void FixedUpdate()
    {
        if (mIsStart)
        {
            // Past the last row the flag stays set, but nothing more spawns until Reset.
            if (nCurIndex > MaxNum)
            {
                return;
            }

            if (mTimer.IsActive() && mTimer.ToNextTime())
            {
                string strValue = GameProcedure.GetData("windrops", nCurIndex, "x");
             
                // Table offsets are added to mvOrigin; double.Parse throws if a cell is not
                // numeric.
                float fx = (float)double.Parse(strValue) + mvOrigin.x;
                strValue = GameProcedure.GetData("windrops", nCurIndex, "y");
                
                float fy = (float)double.Parse(strValue) + mvOrigin.y;
                string stype = GameProcedure.GetData("windrops", nCurIndex, "effect");

                // Advanced before spawning, so the name suffix below uses nCurIndex - 1, the row
                // just read.
                nCurIndex++;

                Vector2 vLocalPos = new Vector2(fx, fy);
                GameObject obj = MBEffectManager.Spawn("atlas", stype);

                if (obj != null)
                {
                    obj.name = stype + (nCurIndex - 1);
                    NGUITools.SetChild(MBMap.EffectRootTrans.gameObject, obj);
                    obj.transform.localPosition = vLocalPos;
                    // HandleHitPrize looks for the BULLET tag on touch.
                    NGUITools.SetTag(obj, "BULLET");
                    if (stype == "rowbox")
                    {                        
                        NGUITools.PlayGroupTween(obj, 1);
                      
                    }
                }
            }
        }
    }
    private void HandleHitPrize(Vector3 mousePosition)
    {
         
        // Uses 3D physics from the main camera, so only 3D colliders are found.
        Ray vRay = Camera.main.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(vRay, out hit))
        {
            if (hit.collider.gameObject.tag == "BULLET")
            {
                // The effect root is the collider's grandparent, and the drop position is
                // expressed in that root's parent space.
                Transform tTransParent = hit.collider.gameObject.transform.parent.parent;
                Vector3 vDropPos = tTransParent.parent.transform.InverseTransformPoint(hit.collider.gameObject.transform.position);
                // Retagging to OTHER stops the same object paying out again on later touches.
                NGUITools.SetTag(hit.collider.gameObject, "OTHER");
                var tTouch = tTransParent.gameObject.GetComponent<MBEffectManager>();
                if (tTouch != null)
                {
                    if (tTouch.EffectName == "rowcoin")
                    {
                        EffectManager.Instance().AddLocalEffectByResycle("atlas", "gain_money", vDropPos);

                        // Example: CutMoney 5 adds 5 for rowcoin and 10 for rowbigcoin to
                        // moneycutgot and drops the same amount.
                        MBGame.Instance().moneycutgot += MBGame.Instance().CutMoney;
						MBGame.Instance().DropItem(MBGame.Instance().CutMoney, vDropPos, MBGame.DROPTYPE.MONEY);
                    }
                    else if (tTouch.EffectName == "rowbigcoin")
                    {
                        EffectManager.Instance().AddLocalEffectByResycle("atlas", "gain_money", vDropPos);
                        MBGame.Instance().moneycutgot += 2 * MBGame.Instance().CutMoney;
						MBGame.Instance().DropItem(2 * MBGame.Instance().CutMoney, vDropPos, MBGame.DROPTYPE.MONEY);
                    }
                    else if (tTouch.EffectName == "rowbox")
                    {
                        CCutItemData tData = MBGame.Instance().GetLastCutBox();
                        if (tData != null)
                        {
                            NGUITools.PlayGroupTween(tTransParent.gameObject, 2);
                            // Positive item ids below 1000 drop as items and ids of 1000 or more
                            // as eggs; money drops only when there is no item.
                            if (tData.item > 0)
                            {
                                if (tData.item != 0 && tData.item < 1000)
                                {
                                    MBGame.Instance().DropItem(tData.item, vDropPos, MBGame.DROPTYPE.ITEM);
                                }
                                else if (tData.item >= 1000)
                                {
                                    MBGame.Instance().DropItem(tData.item, vDropPos, MBGame.DROPTYPE.EGG);
                                }
                            }
                            else if (tData.money > 0)
                            {
                                MBGame.Instance().DropItem(tData.money, vDropPos, MBGame.DROPTYPE.MONEY);
                            }
                        }
                    }                    
                }
            }
        }
    }

    void Update()
    {
        if (mIsStart)
        {
            if (Input.touchCount > 0)
            {

                // Only the first touch is tested each frame.
                HandleHitPrize(Input.GetTouch(0).position);
            }
        }
       
    }
}
