// 道具
class GameItem:Thing
{
    public GameItem()
    {
    }

    /// <summary>
    /// Thing.Create picks this class for every type id of 8000 or more, so id 8000 itself yields an
    /// item.
    /// </summary>
    public override ThingType getThingType()
    {
        return ThingType.eTT_Item;
    }

    /// <summary>
    /// Exposes the type record; the capital G is what separates it from the getThingType override.
    /// </summary>
    public THINGTYPE_INFO GetThingType()
    {
        return mInfoType;
    }

    /// <summary>
    /// Reports the per-instance id held in mInfoData; the type id is available separately through
    /// GetThingTypeID.
    /// </summary>
    public override uint getThingID()
    {
        return mInfoData.idItem;
    }
    
    public override string getThingName()
    {
        return mInfoType.m_szName;
    }

    public override string getThingDescription()
    {
        return mInfoType.m_szDesc;
    }

    public override string getTexture()
    {
        return string.Empty;
    }

    public override byte getClassLimit()
    {
        return mInfoType.m_ucReqClass;
    }

    public override byte getRaceLimit()
    {
        return 0;
    }

    public override byte getSexLimit()
    {
        return mInfoType.m_ucReqSex;
    }

    public override byte getLevel()
    {
        return mInfoType.m_ucLevel;
    }

    public override uint getSaleCurrencyNumOfSingle()
    {
        // The int price is reinterpreted as uint, so values below zero wrap; for example, -5 gives
        // 4294967291.
        return (uint)mInfoType.m_nSaleCurrencyValue;
    }

    public override uint getSaleCurrencyNum()
    {
        return 0;
    }

    public override bool isBind()
    {
        return false;
    }

    public override void setBind(bool bBind)
    {
    }

    public override bool isAbolishBind()
    {
        return false;
    }

    public override bool isDestroyable()
    {
        return false;
    }

    public override bool isStorage()
    {
        return false;
    }

    public override bool isSale()
    {
        return false;
    }

    public override int getMaxOverlapNum()
    {
        // Reads the stack limit from mInfoType rather than from the instance data.
        return mInfoType.m_nAmountLimit;
    }

    public override int getOverlapNum()
    {
        return mInfoData.nAmount;
    }

    /// <summary>
    /// Writes the amount without checking it against getMaxOverlapNum and returns true for every
    /// input from 0 to 65535.
    /// </summary>
    public override bool setOverlapNum(ushort num)
    {
        mInfoData.nAmount = num;
        return true;
    }

    public override uint getDisplayType()
    {
        // 实体展现类型 0-客户端默认 1-趣味对话 2-粒子特效 3-自动验证文本标签 100-CGM包裹系统脚本
        return 0;
    }

    public override byte getPickUpType()
    {
        // 自动拾取类型 0-客户端默认 1-加入包裹 2-加入任务
        return 0;
    }

    public override byte getAuctionType()
    {
        // 拍卖类型 1-不能拍卖交易 2-可以拍卖交易
        return 0;
    }

    public override uint getAuctionBaseTax()
    {
        // 拍卖基础税率
        return 0;
    }
}
