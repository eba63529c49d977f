/*
 * Relays animation events from an object under the Boss2 hierarchy to the Boss2 component on its
 * root.
 */
using UnityEngine;

public class Boss2AnimEvent : MonoBehaviour {

    private Boss2 boss;
    void Awake()
    {
        boss = transform.root.GetComponent<Boss2>();
        this.enabled = false;
    }

    public void BallAttackOver()
    {
        boss.BallAttackOver();
    }

    public void MissileAttackOver()
    {
        boss.MissileAttackOver();
    }

    public void MissilePointOver()
    {
        boss.MissilePointOver();
    }

}
