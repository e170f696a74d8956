/// <summary>
/// Drop record keyed by a unique id, holding dropped money and item.
/// </summary>
public class CDropData
{
	public int id ;		//唯一id
	public int nMoney;	//掉落钱
	public int nItem;		//掉落道具
};
