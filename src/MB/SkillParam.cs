/*
 * Holds one skill's configuration as public fields. MBCfg.GetSkillData returns it, and EmitParam
 * caches it. The fields cover timing, damage with a per-level step, visuals and rotation,
 * movement, landing points and revive indices. Several fields have non-zero defaults. A record
 * with those fields unset still has one emission, one hit, fire time 1, target locking on, size
 * (1, 1), nTimes 1 and attribute type -1.
 */
using System.Collections;
using UnityEngine;

namespace MB
{
    public class SkillParam
    {
        public int idSkill;                                 //技能编号
        public string name;                                 //技能名
        public int idNext;                                  //下一层技能
        public int nCD;                                     //技能冷却时间 单位毫秒
        public int nTimes = 1;                              //技能的发射间隔次数，占CD时间
        public float fFireTime = 1f;                        //开火持续时间
        public float damage;                                //造成的伤害值
        public float damageStep;                            //技能属性按级增加
        public float value;                                 //技能的属性,比如伤害,时间,等
        public SkillType eType;                             //敌方球技能
        public OffExecuteType eOffType;                     //技能发动方式
        public float fInterval;                             //技能的隔帧数
        public string prefab;                               //预制体
        public string prefabtitle;                          //拖尾资源
        public int attrType = -1;                           //技能的属性类型
        public float fRotate;                               //技能旋转角度
        public UnityEngine.Vector2 size = UnityEngine.Vector2.one; //内嵌预设缩放
        public string prefix;                               //预设前缀
        public bool randomRotate;                           //随机旋转角度
        public bool rotateAim;                              //旋转朝向目标
        public float fLinearSpeed;                          //步进速度
        public float angularVelocity;                       //角速度
        public int idstatus;                                //技能的状态
        public float fRotateInterval;                       //技能的旋转时间
        public float fRadius;                               //技能的局域半径
        public string atlas;                                //技能的icon
        public string icon;                                 //技能的icon
        public string desc;                                 //技能说明
        public bool withdir;                                //带动量
        /// <summary>
        /// ArrayList is untyped, so each landing-point element must be cast when it is read.
        /// </summary>
        public System.Collections.ArrayList pos;            //技能落点
        public int turn;                                    //技能移动回合
        public float fWallBegin;                            //技能Bullet发射起始偏移
        public float fWallLen;                              //技能Bullet发射长度
        public int nEmitNum = 1;                            //发射数量
        /// <summary>
        /// Also untyped, so revive indices need a cast to their element type when read.
        /// </summary>
        public System.Collections.ArrayList reviveIndex;    //复活编号组
        public bool nextLockTarget = true;                  //继续锁定目标
        public int hitNum = 1;                              //命中数量
        public string strSound;                             //技能音效
    }
}
