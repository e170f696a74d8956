/// <summary>
/// Abstract base for inventory things. Create maps the type id in THING_INFO to a subclass, using
/// GameEquip for ids below 8000 and GameItem otherwise, so 7999 gives equipment and 8000 an item.
/// It then calls Init, which stores the instance record and calls SetTypeInfo. Subclasses answer
/// the abstract property getters from mInfoData and mInfoType. Icons come from the atlas named
/// Things under a sprite named from the type id, so type 8001 maps to Thing_8001. The static
/// lookups isExistThing and getNameByID return false and an empty string for any id.
/// </summary>
public abstract class Thing
{
    public static Thing Create(THING_INFO info)
    {
        Thing newThing = null;

        ThingType eTT = getThingTypeByID(info.idItemType);

        if (eTT == ThingType.eTT_Equipment)
        {
            newThing = new GameEquip();
        }
        else
        {
            newThing = new GameItem();
        }

        newThing.Init(info);

        return newThing;
    }

    public void Init(THING_INFO info)
    {
        mInfoData = info;

        SetTypeInfo();
    }

    public THING_INFO info
    {
        get { return mInfoData; }
    }

    public THINGTYPE_INFO typeInfo
    {
        get { return mInfoType; }
    }

    public void clear()
    {
    }

    // 常驻内存
    protected THING_INFO mInfoData;
    protected THINGTYPE_INFO mInfoType;
    protected bool m_bValidate;

    #region 通用属性

    public abstract ThingType getThingType();

    public abstract uint getThingID();

    public abstract string getThingName();

    public abstract string getThingDescription();

    public abstract string getTexture();

    public abstract byte getClassLimit();

    public abstract byte getRaceLimit();

    public abstract byte getSexLimit();

    public abstract byte getLevel();

    public abstract uint getSaleCurrencyNumOfSingle();

    public abstract uint getSaleCurrencyNum();

    public abstract bool isBind();

    public abstract void setBind(bool bBind);

    public abstract bool isAbolishBind();

    public abstract bool isDestroyable();

    public abstract bool isStorage();

    public abstract bool isSale();

    public abstract int getMaxOverlapNum();

    public abstract int getOverlapNum();

    public abstract bool setOverlapNum(ushort num);

    // 实体展现类型 0-客户端默认 1-趣味对话 2-粒子特效 3-自动验证文本 4-头顶公告 100-CGM包裹系统脚本
    public abstract uint getDisplayType();

    // 自动拾取类型 0-客户端默认 1-加入包裹 2-加入任务
    public abstract byte getPickUpType();

    // 拍卖类型 1-不能拍卖交易 2-可以拍卖交易
    public abstract byte getAuctionType();

    // 拍卖基础税率
    public abstract uint getAuctionBaseTax();

    #endregion

    #region 其它

    protected bool m_bTypeOK = false;	// ItemType信息是否已加载
    public bool IsTypeInfoOK()
    {
        return m_bTypeOK;
    }

    public void SetTypeInfo()
    {

    }

    public uint GetThingTypeID()
    {
        return info.idItemType;
    }

    public static bool isExistThing(uint id)
    {
        return false;
    }

    public static string getNameByID(uint id)
    {
        return string.Empty;
    }

    public static ThingType getThingTypeByID(uint id)
    {
        return id < 8000 ? ThingType.eTT_Equipment : ThingType.eTT_Item;
    }

    #endregion

    #region SpritInfo

    public string GetSpriteName()
    {
        return GetSpriteName(GetThingTypeID());
    }

    public string GetAtlasName()
    {
        return "Things";
    }

    public static string GetSpriteName(uint id)
    {
        return string.Format("Thing_{0}", id);
    }

    #endregion
}
