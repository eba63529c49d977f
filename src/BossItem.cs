/*
 * Abstract boss base that holds the boss type, its health, a bullet firing point and a static
 * death flag shared by all bosses.
 */
using UnityEngine;

//boss道具基类
public abstract class BossItem : MonoBehaviour{

    public static bool bossDie = false;

    public Global.BossType type;

    [HideInInspector]
    public float initBlood, blood;

    [HideInInspector]
    public Transform fireTipPos;//boss的子弹发射口

    public abstract void reset(bool revive);
}
