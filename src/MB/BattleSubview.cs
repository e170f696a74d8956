/*
 * Plain data holders with no behavior. BattleRookieAttr carries a type and three display strings.
 * LogicRookieNode links a lua entry to a next one and holds control names, a direction, a size, a
 * position control and a trigger value.
 */
namespace MB
{
    public class BattleRookieAttr
    {
        public int type;
        public string pic;
        public string title;
        public string desc;
    }

    public class LogicRookieNode
    {
        public string lua;
        public string nextlua;
        public string parent;
        public string ctrl;
        public string ctrlhelp;
        public string info;
        public bool isFullUI;
        public int dir;
        public UnityEngine.Vector3 size = UnityEngine.Vector3.zero;
        public string posctrl;
        public int trigger;
    }
}
