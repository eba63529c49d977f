/*
 * Moves a pooled bullet forward by a fixed distance each physics step while spinning its Body
 * child. It hands the bullet back to PlayerCar when it leaves x -30..30 or the z span between the
 * main camera and camBg, or when it hits something other than a pickup. reset must run before the
 * bullet flies: it places the bullet and, once per level (after lvStart clears camBg), caches
 * camBg, the damage and the step distance that all bullets share.
 */
using UnityEngine;

//子弹类
public class Bullet : MonoBehaviour {

    public static float damage = 0;//子弹伤害

    /// <summary>
    /// Shared by every bullet; while null, the next reset recomputes the per-level values.
    /// </summary>
    private static Transform camBg = null;

    private static Vector3 moveDis = Vector3.zero;

    private Transform trans;
    private Rigidbody rigid;

    private Vector3 rotateSpeed = Vector3.zero;

    private static Transform hitEfPrefab = null;

    private bool hitted;
    private float hittedTime;

    private Transform body;

	// Use this for initialization
	void Awake () {
        enabled = false;
        trans = transform;
        body = trans.Find("Body");
        rotateSpeed = Global.VECTOR_LEFT * 5f;
        rigid = rigidbody;
        if (hitEfPrefab == null)
        {
            hitEfPrefab = Resources.Load<Transform>("Effect/BulletEf");
        }
	}
	
	void FixedUpdate () 
    {
        trans.Translate(moveDis, Space.World);
        body.Rotate(rotateSpeed, Space.World);
        float x = trans.position.x;
        float z = trans.position.z;
        if (x < -30 || x > 30|| z > camBg.position.z || z < Game.mainCamTrans.position.z)
        {
            PlayerCar.instance.recycleBullet(this);
            return;
        }
	}

    private void OnCollisionEnter(Collision info)
    {
        Item item = info.transform.GetComponent<Item>();
        if (item != null)
        {
            switch (item.type)
            {
                // Pickups do not stop a bullet, so there is no hit effect and no recycling.
                case Item.ITEM_TYPE.COIN: case Item.ITEM_TYPE.GUM: case Item.ITEM_TYPE.RAND_TOOL:
                case Item.ITEM_TYPE.SPEED: case Item.ITEM_TYPE.LETTER: case Item.ITEM_TYPE.SWITCH: case Item.ITEM_TYPE.SUGAR:
                    return;
                default:
                    break;
            }
        }
        Transform ef = (Transform)Instantiate(hitEfPrefab);
        ef.position = trans.position;
        ef.gameObject.SetActive(true);
    
        hitted = true;
        hittedTime = 0;
        PlayerCar.instance.recycleBullet(this);
    }

    //重置子弹，设置子弹的飞行方向和飞行起点
    public void reset(Vector3 dir, Vector3 pos)
    {
        if (Game.instance == null)
        {
            enabled = false;
            return;
        }
        enabled = true;
        trans = transform;
        trans.name = "Bullet";
        trans.eulerAngles = Vector3.zero;
        // The bullet spawns 5 units ahead of the given position along z.
        pos.z += 5f;
        trans.position = pos;

        hitted = false;
        hittedTime = 0;

        gameObject.SetActive(true);
        // Clears motion left over from an earlier flight, and only for a non-kinematic body.
        if (rigid != null)
        {
            if (!rigid.isKinematic)
            {
                rigid.velocity = Global.VECTOR_ZERO;
                rigid.angularVelocity = Global.VECTOR_ZERO;
            }            
        }
        if (camBg == null)
        {
            camBg = Game.instance.camBg;
            // For example, a base of 10 plus an upgrade of 2 at level 3 gives a damage of 16.
            damage = Global.WEAPON_DAMAGE[LocalDB.curWeaponIdx] + Global.WEAPON_UPGRADE_DAMAGE[LocalDB.curWeaponIdx] * LocalDB.weaponLevel[LocalDB.curWeaponIdx];
            // Fixed per-step move: (car speed + BULLET_SPEED) units per second times the physics
            // step, e.g. car speed 50 at 0.02 s gives 4 units per step.
            moveDis = Global.VECTOR_FORWARD * (Game.carSpeed + Global.BULLET_SPEED) * Time.fixedDeltaTime;            
        }  
    }

    /// <summary>
    /// Call this at level start so the next reset reloads camBg, damage and step distance.
    /// </summary>
    public static void lvStart()
    {
        camBg = null;
    }
}
