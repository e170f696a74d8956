/*
 * Holds ball-type configuration and derives one ball's stats from a packed id. BallData.id carries
 * both parts: id / 1000 picks the BallTypeData, which is fetched from MBCfg on first use and
 * cached. (id % 1000) - 1 is the level, and it scales hp, attack, speed and skill attack as a base
 * value plus level times a step. BallMapKey and BallMapData are plain holders for map placement,
 * lives, shield and weapon emitters, and nested guard entries.
 */
using System.Collections;
using System.Collections.Generic;

namespace MB
{
    public class BallTypeData
    {
        public int id;
        public int bouncetype;
        public float radius;
        public int atkType;
        public int defType;
        public int race;
        public int attrType;
        public float fDrag;
        public string strBig;
        public string strBall;
        public string atlas;
        public string icon;
        public int[] idFriendSkill;
        public int[] idOffSkill;
        public float hp;
        public float hpstep;
        public float attack;
        public float atkstep;
        public float speed;
        public float speedstep;
        public float skillatk;
        public float skillstep;
        public int growtype;
        public int maxLv;
        public int killer;
        public int star;
    }

    public class BallData
    {
        public int id;
        private BallTypeData _typeData;

        public BallData()
        {
        }
        public float hp
        {
            get
            {
                // Example: id 12005 gives type 12 and level 4, so hp = hp + 4 * hpstep. An id
                // ending in 001 yields the bare base stats.
                return typeData.hp + GetLevel() * typeData.hpstep;
            }
        }
        public float attack
        {
            get
            {
                return typeData.attack + GetLevel() * typeData.atkstep;
            }
        }
        public float speed
        {
            get
            {
                return typeData.speed + GetLevel() * typeData.speedstep;
            }
        }
        public float skillatk
        {
            get
            {
                // Only the per-level part is scaled by the growth factor. With growtype 4,
                // skillstep 10 and level 4, this adds 4 * 10 * 1.4 = 56 to the base.
                return typeData.skillatk + GetLevel() * typeData.skillstep * GetSkillFactor();
            }
        }
        public BallTypeData typeData
        {
            get
            {
                // The lookup runs only while the cache is null. If id changes after the first
                // read, the old type data stays in use. If the lookup returns null, it is retried
                // on the next read.
                if (_typeData == null)
                {
                    _typeData = global::Singleton<MBCfg>.Instance.GetBallTypeData(GetBallType());
                }
                return _typeData;
            }
            private set
            {
                this._typeData = value;
            }
        }
        public int GetAttrType()
        {
            return this.typeData.attrType;
        }
        public int GetBallType()
        {
            return (this.id / 1000);
        }
        public int GetLevel()
        {
            // An id whose last three digits are 000 gives level -1, which subtracts one step from
            // every stat.
            return (this.id % 1000) - 1;
        }
        public float GetSkillFactor()
        {
            // growtype 1 scales skill growth to 0.7 and growtype 4 to 1.4. Every other value
            // leaves it at 1.
            switch (this.typeData.growtype)
            {
                case 1:
                    return 0.7f;

                case 4:
                    return 1.4f;
            }
            return 1f;
        }
    }

    public class BallMapKey
    {
        public int id;
        public string wall;
        public string mapbg;
    }

    public class BallMapData
    {
        public int id;
        public int type = 1;                // 1：大型 2：单发小型 3：连发小型
        public int serverid;
        public int life = 1;
        public float lifeFactor = 1f;
        public bool bRevive;
        public UnityEngine.Vector2 pos;
        public System.Collections.ArrayList landminepos;
        public EmitParam shield;
        public List<EmitParam> weapons = new List<EmitParam>();
        public List<BallMapData> guards = new List<BallMapData>();
    }
}
