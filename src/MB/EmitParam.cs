/*
 * Describes one emitter: its cooldowns, radius and an emit point that defaults to (0.5, 0.5, 0).
 * Its skill configuration is looked up from MBCfg by idSkill on first read and cached, so later
 * changes to idSkill are not seen.
 */
using UnityEngine;

namespace MB
{
    public class EmitParam
    {
        public int id;
        public Vector3 emitInner = new Vector3(0.5f, 0.5f, 0.0f);
        public int beginCD;
        public int nCD;
        public int idSkill;
        public float radius;
        private SkillParam _skill;

        public SkillParam skillData
        {
            get
            {
                if (_skill == null) {
                    _skill = global::Singleton<MBCfg>.Instance.GetSkillData(idSkill);
                }
                return _skill;
            }
            private set
            {
                this._skill = value;
            }
        }
    }
}
