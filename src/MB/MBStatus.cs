using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The status ids: one set for the "status" table, StatusFlag, MBStatus.STATUS/Type and the raw
/// ids the battle tests (2 attack up by Power percent, 3 freezes skill countdowns, 4 shows the aim
/// guide, 8 multiplies a push by Power, 10 ignores gravity and black holes).
/// </summary>
public static class StatusFlag
{
    public const int Palsy = 1;
    public const int AddDamage = 2;
    public const int Undead = 5;
    public const int DamageNull = 6;
    public const int RepulseWeakNum = 7;
}

/// <summary>
/// A status on a ball: Power, the rounds left in Times, and the effect it shows on its owner.
/// </summary>
public class MBStatus : Status
{
    public enum STATUS
    {
        PALSY = StatusFlag.Palsy,
    }

    public enum Type
    {
        RepulseWeakNum = StatusFlag.RepulseWeakNum,
    }

    public string strAsset;

    public bool IsValid()
    {
        return Times > 0;
    }

    public void OnRoundBegin(MBStatusModule module)
    {
        Ballbase owner = module.GetOwner();
        if (!owner.TestEffect(strAsset, strEffect))
        {
            owner.AddEffect(strAsset, strEffect, false);
        }
    }
}

/// <summary>
/// The statuses of one ball. Each round of the owner (its shot stopping, a monster's turn, a
/// skipped shot) uses one round of every status; a used-up status goes with its effect.
/// </summary>
public class MBStatusModule
{
    Ballbase m_Owner;
    List<MBStatus> m_List = new List<MBStatus>();

    public Ballbase GetOwner()
    {
        return m_Owner;
    }

    public void Init(Ballbase owner)
    {
        m_Owner = owner;
        m_List.Clear();
    }

    public MBStatus GetStatus(int id)
    {
        return m_List.Find(status => status.IDStatus == id);
    }

    public bool TestStatus(int id)
    {
        return GetStatus(id) != null;
    }

    public void OnRoundBegin()
    {
        foreach (MBStatus status in m_List)
        {
            status.OnRoundBegin(this);
        }
    }

    public void OnRoundEnd()
    {
        foreach (MBStatus status in m_List)
        {
            status.Times--;
        }
        OnMyTurn();
    }

    // Drops the used-up statuses.
    public void OnMyTurn()
    {
        for (int i = m_List.Count - 1; i >= 0; i--)
        {
            MBStatus status = m_List[i];
            if (status.IsValid())
                continue;
            m_List.RemoveAt(i);
            m_Owner.DelEffect(status.strAsset, status.strEffect);
        }
    }

    /// <summary>
    /// Power, rounds, asset and effect come from the "status" table row of the id (null when
    /// there is none); the status shows its effect at once.
    /// </summary>
    public static MBStatus AttachStatus(Ballbase ball, int id)
    {
        Hashtable row = DataMgr.Instance().GetDataHash("status", id);
        if (row == null)
        {
            return null;
        }
        MBStatus status = AttachStatus(ball, id, int.Parse((string)row["power"]), int.Parse((string)row["round"]), (string)row["asset"], (string)row["effect"]);
        status.OnRoundBegin(ball.GetStatusModule());
        return status;
    }

    // Attaching an id the ball already has renews it.
    public static MBStatus AttachStatus(Ballbase ball, int id, int power, int rounds, string asset, string effect)
    {
        MBStatusModule module = ball.GetStatusModule();
        MBStatus status = module.GetStatus(id);
        if (status == null)
        {
            status = new MBStatus();
            status.IDStatus = id;
            module.m_List.Add(status);
        }
        else
        {
            ball.DelEffect(status.strAsset, status.strEffect);
        }
        status.Power = power;
        status.Times = rounds;
        status.strAsset = asset;
        status.strEffect = effect;
        return status;
    }
}
