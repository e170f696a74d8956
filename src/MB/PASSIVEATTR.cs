/*
 * Plain record for a passive bonus: its type and amount, the race it applies to, a display name,
 * and the trigger condition with its threshold value.
 */
namespace MB
{
    public class PASSIVEATTR
    {
        public int nType;           // 技能类型（加血，加攻，加速）
        public float nValue;        // 技能增值 数字表示，用于加血加攻，拆小时<1表示
        public int nRace;           // 种族（-2：一非召唤，-1：所有，0：无，1：人类，2：机械，3：兽类，4：植物，5：能量，6：多神教，7：一神教，8：无教）
        public string name;         // 加成属性名字
        public int nTriggerType;    // 触发类型（0：被动触发，1：HP达到一半触发，2：拆小球触发，3：获得HP触发）
        public float fTriggerValue; // 触发时 代表的数值
    }
}
