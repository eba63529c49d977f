/*
 * Pulses the object's local scale between MinScale and MaxScale with SmoothDamp each physics step.
 * It switches direction when the squared length of the scale comes within accuracy of the target's
 * squared length. Setting auto to false freezes the scale where it is.
 */
using UnityEngine;

public class AutoBalloonScale : MonoBehaviour
{
    public Vector3 MaxScale;
    public Vector3 MinScale;
    private float maxScaleSqrLength;
    private float minScaleSqrLength;
    public float smoothTime = 0.2f;

    public float accuracy = 0.001f;
    public bool auto = true;

    private bool isExpend = true;

    Vector3 velocity = Vector3.zero;

    private Transform trans;

    void Start () 
    {
        trans=transform;
        maxScaleSqrLength=Vector3.SqrMagnitude(MaxScale);
        minScaleSqrLength = Vector3.SqrMagnitude(MinScale);
	}

    void FixedUpdate()
    {
        if (auto)
        {
            if (isExpend) //膨胀过程
            {
                trans.localScale = Vector3.SmoothDamp(trans.localScale, MaxScale, ref velocity, smoothTime);

                // SmoothDamp only nears its target, so a tolerance ends each phase; squared
                // lengths compare overall size, not each axis.
                if (Vector3.SqrMagnitude(trans.localScale) - maxScaleSqrLength>=-accuracy)
                {
                    isExpend = false;
                }
            }
            else
            {
                trans.localScale = Vector3.SmoothDamp(trans.localScale, MinScale, ref velocity, smoothTime);

                if (Vector3.SqrMagnitude(trans.localScale) - minScaleSqrLength <= accuracy)
                {
                    isExpend = true;
                }
            }
        }
    }
}
