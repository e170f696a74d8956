/*
 * Black hole map object: it loads through DynamicObjBase and, with a cell radius of 0, is tested
 * for range and circle casts as a point at cellPos through the MBMap helpers using its own circle
 * collider.
 */
using UnityEngine;
using System.Collections.Generic;
using MB;

/// <summary>
/// 黑洞
/// </summary>
public class BlackHole : DynamicObjBase 
{
	public override void Init(string strPrefab, SkillParam value, int param, Ballbase owner)
	{
		base.Init(strPrefab, value, param, owner);
		
	}

    public override DyType GetObjType()
    {
        return DyType.BLACKHOLE;
    }
    protected override void OnStart()
	{
		name = mStrPrefab;
		CircleCollider2D cc2d = GetComponent<CircleCollider2D>();
        // A zero radius makes both MBMap tests treat the hole as a single point.
        this.cellRadius = 0f;
		mCollider2D = cc2d;

	}

    public override bool IsInRange(Vector3 pos, float radius)
    {
        return MBMap.IsInRange(cellPos, cellRadius, pos, radius);
    }

    public override void CircleCast(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        MBMap.CircleCast(list, origin, radius, direction, distance, cellPos, cellRadius, mCollider2D, myTrans);
    }
}
