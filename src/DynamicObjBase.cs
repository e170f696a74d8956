/*
 * Base for turn-limited map objects such as black holes, fire walls and land mines. Init takes the
 * lifetime in turns from the skill and registers the object with MBGame; each ToMyTrun call
 * removes one turn, and IsAvailable holds while turns remain. Start calls OnStart and then tags
 * the collider, so each subclass must assign mCollider2D in OnStart. Destroy returns the object to
 * the garbage pool under its prefab key.
 */
using UnityEngine;
using System.Collections.Generic;
using MB;

public abstract class DynamicObjBase : MonoBehaviour
{
    public enum DyType
    {
        BLACKHOLE = 0, //黑洞

        DAMAGEWALL = 1, //熔岩火墙

        LANDMINE = 2, //地雷
    }
	protected int mLastTimes;
	protected string mStrPrefab;
    public Transform myTrans;
    public GameObject myGameObj;
    
    public Collider2D mCollider2D;

    /// <summary>
    /// 该物体在cell坐标系中的坐标
    /// </summary>
    public Vector3 cellPos;
    public float cellRadius;
    public int mParam;

    protected SkillParam mSkill;

    protected abstract void OnStart();

    public abstract void CircleCast(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance);

    public abstract DyType GetObjType();
    protected void Awake()
    {
        myTrans = gameObject.transform;
        myGameObj = gameObject;
    }

	protected void Start()
	{
        // OnStart must set mCollider2D first, or tagging it on the next line fails.
        OnStart();
        
		mCollider2D.tag = "OTHER";
	}
	public bool IsAvailable()
	{
		return this.mLastTimes > 0;
	}

    public void Show(bool bShow)
    {
        myGameObj.SetActive(bShow);
    }

	public int GetParam()
	{
		return this.mParam;
	}

	public virtual void Init(string strPrefab, SkillParam skill, int param, Ballbase owner)
	{
		this.mLastTimes = skill.turn;
		this.mStrPrefab = strPrefab;
		this.mSkill = skill;
		this.mParam = param;
		MBGame.Instance().RegToDynamic(this);
	}

    
    public virtual void ToMyTrun(bool bStart)
	{
        // Counts down one turn per call without a floor, so it can go below zero.
        mLastTimes--;
	}

    public virtual void Destroy()
    {
        Singleton<MBGarbage>.Instance.Add(mStrPrefab, gameObject);
    }

    public virtual bool IsInRange(Vector3 pos, float radius)
    {
        return false;
    }
}
