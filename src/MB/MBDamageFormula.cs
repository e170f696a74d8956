/*
 * Computes integer damage dealt to a ball by walls, land mines, skills and other balls. Every path
 * multiplies a base damage by an attribute factor from MBCfg and floors the result. The skill and
 * ball paths also apply a killer-versus-race factor, and they double the damage when the weak flag
 * is set. Flagless overloads forward with weak false, and the weak variants forward with true,
 * with bullets going through their skill. Target statuses zero the result on the wall, mine and
 * skill paths. The ball-against-ball path looks only at the attacker's AddDamage status.
 */
namespace MB
{
    public class MBDamageFormula
    {
        public static int CalcDamage(DamageWall obj, Ballbase target)
        {
            // An Undead target takes zero before any factor is looked up.
            global::MBStatus status = target.GetStatusModule().GetStatus(StatusFlag.Undead);
            if (status != null)
            {
                return 0;
            }
            float attrFactor = global::Singleton<MBCfg>.Instance.GetAttrFactor(obj.attrType, target.attrType);
            float damage = attrFactor * obj.GetDamage();
            return UnityEngine.Mathf.FloorToInt(damage);
        }
        public static int CalcDamage(LandMine obj, Ballbase target)
        {
            global::MBStatus status = target.GetStatusModule().GetStatus(StatusFlag.Undead);
            if (status != null)
            {
                return 0;
            }
            float attrFactor = global::Singleton<MBCfg>.Instance.GetAttrFactor(obj.attrType, target.attrType);
            float damage = attrFactor * obj.GetDamage();
            return UnityEngine.Mathf.FloorToInt(damage);
        }

        public static int CalcDamage(MBSkill obj, Ballbase target)
        {
            return CalcDamage(obj, target, false);
        }
        public static int CalcDamage(Ballbase source, Ballbase target)
        {
            return CalcDamage(source, target, false);
        }
        public static int CalcWeakDamage(MBBullet obj, Ballbase target)
        {
            return CalcDamage(obj.GetSkill(), target, true);
        }
        public static int CalcWeakDamage(Ballbase obj, Ballbase target)
        {
            return CalcDamage(obj, target, true);
        }
        /// <summary>
        /// DamageNull is checked before Undead, and either one yields zero. Example: skill damage
        /// 100, attribute factor 1.5, killer factor 1.2 and weak true give 100 * 1.5 * 1.2 * 2 =
        /// 360.
        /// </summary>
        public static int CalcDamage(MBSkill obj, Ballbase target, bool bWeak)
        {
            global::MBStatus status = target.GetStatusModule().GetStatus(StatusFlag.DamageNull);
            if (status != null)
            {
                return 0;
            }
            status = target.GetStatusModule().GetStatus(StatusFlag.Undead);
            if (status != null)
            {
                return 0;
            }
            // The attribute and killer factors come from the skill's owner, not from the skill.
            Ballbase owner = obj.GetOwner();
            float attrFactor = global::Singleton<MBCfg>.Instance.GetAttrFactor(owner.attrType, target.attrType);
            float killFactor = global::Singleton<MBCfg>.Instance.GetKillerFactor(owner.killer, target.race);
            float damage = obj.GetDamage() * attrFactor * killFactor * (bWeak ? 2 : 1);
            return UnityEngine.Mathf.FloorToInt(damage);
        }
        public static int CalcDamage(Ballbase obj, Ballbase target, bool bWeak)
        {
            float damage = obj.attack;
            global::MBStatus status = obj.GetStatusModule().GetStatus(StatusFlag.AddDamage);
            if (status != null)
            {
                // Power acts as a percentage bonus. Attack 200 with Power 25 becomes 250, and an
                // attribute factor of 0.8 then gives 200.
                damage += damage * status.Power / 100f;
            }
            // 添加属性
            float attrFactor = global::Singleton<MBCfg>.Instance.GetAttrFactor(obj.attrType, target.attrType);
            float killFactor = global::Singleton<MBCfg>.Instance.GetKillerFactor(obj.killer, target.race);
            damage *= attrFactor * killFactor * (bWeak ? 2 : 1);
            // Flooring drops any fraction, so 99.9 becomes 99.
            return UnityEngine.Mathf.FloorToInt(damage);
        }
    }
}
