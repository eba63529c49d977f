/*
 * Rotates its object around z on every fixed step. In circle mode it spins by rotateDis each step;
 * otherwise it swings back and forth, reversing direction when the signed angle from the current z
 * to the starting z leaves the range min to max.
 */
using UnityEngine;

public class UIAutoRotate : MonoBehaviour {
    public float rotateDis = 0.01f;   //旋转幅度    
    public float max = 0;   //最上端的角度    
    public float min = 0;   //最下端的
    private Transform trans;
    private float dis = 0;
    private float originZ = 0;

    public bool rotateCircle = false;

    void FixedUpdate()
    {
        if (trans == null)
        {
            trans = transform;
            dis = rotateDis;

            originZ = trans.eulerAngles.z;
        }

        Vector3 euler = trans.eulerAngles;
        if (rotateCircle)
        {
            euler.z += rotateDis;
        }
        else
        {
            float deltaAngle =  Mathf.DeltaAngle(euler.z, originZ);
            if (deltaAngle > max)
            { 
                dis = rotateDis; 
            }
            else if (deltaAngle < min)
            { 
                dis = -rotateDis; 
            }

            euler.z += dis;
        }

        trans.eulerAngles = euler;
    }
}
