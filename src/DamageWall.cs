/*
 * Lava fire wall: it copies the owner's attribute, star and level, plays a sound, takes its
 * direction from param, and deals damage that grows with level. Range tests use a box, and circle
 * casts never report hits.
 */
using UnityEngine;
using System.Collections.Generic;
using MB;
/// <summary>
/// 熔岩火墙 - 伤害值与墙的级别有关。
/// </summary>
public class DamageWall : DynamicObjBase 
{
    public Bounds bounds = new Bounds();

    public int attrType { get; private set; }
    public int star { get; private set; }
    public int lv { get; private set; }
    
	public override void Init(string strPrefab, SkillParam skill, int param, Ballbase owner)
	{
		base.Init(strPrefab, skill, param, owner);
        this.attrType = owner.attrType;
        this.star = owner.star;
        this.lv = owner.lv;

        GameProcedure.PlaySound("battle_fire1");

        this.wallDir = (WALLDIR)param;
	}

    public override DyType GetObjType()
    {
        return DyType.DAMAGEWALL;
    }

    public WALLDIR wallDir { get; private set; }
    protected override void OnStart()
	{
        mCollider2D = GetComponentInChildren<Collider2D>();
        mCollider2D.name = "damagewall";
	}

    public float GetDamage()
    {
        // Base damage plus level times step; e.g. damage 10, step 2, level 3 gives 16.
        return mSkill.damage + lv * mSkill.damageStep;
    }

    public override bool IsInRange(Vector3 pos, float radius)
    {
        // The bounds are copied, so the field is left unchanged; growing the size by twice the
        // radius pads each side by radius around the same centre, and points near the corners are
        // counted as in range.
        Bounds _bounds = bounds;
        _bounds.size += new Vector3(radius * 2, radius * 2, 0f);
        return _bounds.Contains(pos);
    }

    public override void CircleCast(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
    }
}
