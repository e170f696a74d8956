/*
 * Land mine: it shows its remaining turns on a label, counts down through the base turn logic, and
 * when the count reaches 0 it plays a bomb effect and damages every player that MBGame returns
 * within the skill radius. Each hit is worked out by MBDamageFormula from this mine and the target
 * and applied through AddDamage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MB;
/// <summary>
/// 地雷 - 计数为0时爆炸，对范围内的玩家造成伤害。
/// </summary>
public class LandMine : DynamicObjBase 
{
    private enum ShowType
    {
        DISAPPEAR = 0,
        BLINK = 1,
        TWEEN = 2,
        BEGIN = 3
    }
    public int attrType { get; private set; }
    public int star { get; private set; }
    public int lv { get; private set; }
    private UILabel m_label;
	public override void Init(string strPrefab, SkillParam value, int param, Ballbase owner)
	{
        base.Init(strPrefab, value, param, owner);
        this.attrType = owner.attrType;
        this.star = owner.star;
        this.lv = owner.lv;
        m_label = base.gameObject.GetComponentInChildren<UILabel>();
        // The label is found before the first ToNum, which shows the starting turn count.
        ToNum(this.mLastTimes);
	}

    public override DyType GetObjType()
    {
        return DyType.LANDMINE;
    }

    protected override void OnStart()
	{
        name = mStrPrefab;
		CircleCollider2D cc2d = GetComponent<CircleCollider2D>();
        this.cellRadius = 0f;
		mCollider2D = cc2d;
	}

    public float GetDamage()
    {
        return mSkill.damage + lv * mSkill.damageStep;
    }

	private void SetText(int num)
	{
        m_label.text = num.ToString();
	}
	public void ToNum(int num)
	{
		SetText(num);
        // Counts 0, 1 and 2 pick tween groups 0, 1 and 2; every other count, negatives included,
        // uses group 3.
        if(num == 0)
        {
            NGUITools.PlayGroupTween(m_label.gameObject, 0);
        }
        else if(num == 1)
        {
            NGUITools.PlayGroupTween(m_label.gameObject, 1);
        }
        else if (num == 2)
        {
            NGUITools.PlayGroupTween(m_label.gameObject, 2);
        }
        else
        {
            NGUITools.PlayGroupTween(m_label.gameObject, 3);
        }
	}
    void SelfExplosion()
    {
        EffectManager.Instance().AddCellEffectByRecycle("bomb", cellPos);     
        // MBGame supplies the players inside fRadius of the mine; a null list means nobody is hit.
        System.Collections.ArrayList list = MBGame.GetPlayers(cellPos, mSkill.fRadius);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                Attack((Ballbase)list[i]);
            }
        }      

    }
    public void Attack(Ballbase target)
    {        
        int damageValue = MBDamageFormula.CalcDamage(this, target);
        target.AddDamage(damageValue);

    }

    public override bool IsInRange(Vector3 pos, float radius)
    {
        return MBMap.IsInRange(cellPos, cellRadius, pos, radius);
    }

    public override void ToMyTrun(bool bStart)
    {
        base.ToMyTrun(bStart);
        ToNum(this.mLastTimes);
        // The blast fires only when the count is exactly 0, so later turns that drive it negative
        // do not blow it up again.
        if (this.mLastTimes == 0)
        {
            SelfExplosion();
        }
    }

    public override void CircleCast(List<MyRaycastHit2D> list, Ballbase ball, Vector3 origin, float radius, Vector3 direction, float distance)
    {
        MBMap.CircleCast(list, origin, radius, direction, distance, cellPos, cellRadius, mCollider2D, myTrans);
    }
}
