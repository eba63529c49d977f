using System;
using UnityEngine;

/// <summary>
/// Pooled boss projectile that stays hidden until reset places it; a Bullet flies and homes on the
/// car, while a Fire stays still with a delayed-armed collider.
/// </summary>
public class Boss1Bullet : Item
{

    public enum boss1BulletType
    {
        Fire,
        Bullet
    }

    private Transform bulletTrans;
    private float speed;
    public boss1BulletType bulletType = boss1BulletType.Bullet;

    private void Awake()
    {
        bulletTrans = transform;

        // Fire starts with its collider off, so it cannot hit anything before reset arms it.
        if (bulletType == boss1BulletType.Fire && collider != null)
        {
            collider.enabled = false;
        }

        // The object stays inactive and the script stays off until reset activates it.
        gameObject.SetActive(false);
        this.enabled = false;
    }

    private void FixedUpdate()
    {
        if (GameUI.paused)
        {
            return;
        }

        Vector3 bulletPos = bulletTrans.position;
        if (bulletType == boss1BulletType.Bullet)
        {
            // While the bullet is more than 10 units ahead of the car in z, it re-aims at the car
            // each step unless the car's y is 50 or more; once it is closer, it keeps its last
            // heading.
            if (bulletPos.z > PlayerCar.instance.trans.position.z + 10)
            {
                if (PlayerCar.instance.trans.position.y < 50)
                {
                    bulletTrans.LookAt(PlayerCar.instance.trans, Vector3.up);
                }
            }

            // The bullet is returned to the pool once it falls more than 10 units behind the
            // camera.
            if (bulletPos.z < Game.mainCamTrans.position.z - 10)
            {
                //回收
                Game.instance.recycleItem(this, true);
                this.enabled = false;
            }

            // Moves speed units per physics step along its own forward; for example, a speed of
            // 0.3 covers 3 units in 10 steps.
            bulletTrans.Translate(Vector3.forward * speed, Space.Self);
        }
    }

    void OnCollisionEnter(Collision info)
    {
        if (info.transform.name.Equals("Car"))
        {
            // The bullet is recycled before the checks below, so it vanishes even when no hit
            // effect is shown.
            Game.instance.recycleItem(this, true);

            //如果已经碰撞死了 或者 已经胜利领取奖励中 或者 BOSS已经死了，则不显示碰撞效果
            if (PlayerCar.paused || PlayerCar.showComplete || BossItem.bossDie)
            {
                return;
            }

            Game.instance.shakeCam(Vector3.one * 2, 0.2f);

            //显示爆炸效果
            EffectItem effect = (EffectItem)Game.instance.getItem("BombEffect", true);
            effect.reset(PlayerCar.instance.trans.position);

            // A Bullet hit passes -1 to flashCar and a Fire hit passes -2.
            if (bulletType == boss1BulletType.Bullet)
            {
                PlayerCar.instance.flashCar(-1);
            }
            else
            {
                PlayerCar.instance.flashCar(-2);
            }
        }
    }

    public void reset(Vector3 pos)
    {
        bulletTrans.position = pos;
        speed = UnityEngine.Random.Range(0.2f, 0.5f);

        gameObject.SetActive(true);
        if (bulletType == boss1BulletType.Bullet)
        {
            // A yaw of 180 points the bullet along negative z.
            bulletTrans.eulerAngles = new Vector3(0, 180, 0);

            this.enabled = true;
        }
        else if (bulletType == boss1BulletType.Fire)
        {
            if (collider != null)
            {
                collider.enabled = false;
            }
            // Fire gets no FixedUpdate movement, and the GameTimer callback switches its collider
            // back on.
            this.enabled = false;

            GameTimer.Start(0.15f, 1, null, delegate()
            {
                if (collider != null)
                {
                    collider.enabled = true;
                }
            }, true);
        }
    }
}
