/*
 * Plain holder for two integer counts, nMoney and nItem.
 */
namespace MB
{
    public class DropParam
    {
        public int nMoney;
        public int nItem;
    }
}
