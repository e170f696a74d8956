/// <summary>
/// Per-index drop record: money and item are what this entry drops.
/// </summary>
public class CCutItemData
{
    public int nindex;
    public int money;	//掉落钱
    public int item;		//掉落道具
};
