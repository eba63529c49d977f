//雪球碰撞粉碎效果

using UnityEngine;

public class SnowBallDestroy : MonoBehaviour
{
    private Transform snowBallBody;
    private Vector3[] partsDir;
    private float desTime = 1f;

    private void Awake()
    {
        // Overrides the initializer, so once enabled the pieces fly for 5 seconds of physics steps
        // before the object is destroyed.
        desTime = 5f;

        snowBallBody = transform.Find("Body");
        int count = snowBallBody.childCount;

        partsDir = new Vector3[count];
        Vector3 dir = Global.VECTOR_ZERO;
        for (count = partsDir.Length - 1; count >= 0; --count)
        {
            // Each piece drifts sideways by up to 2 units and forward by 0.1 to 0.5 units per
            // step; y keeps the starting vector's y.
            dir.x = Random.Range(-2.00f, 2.0f);
            dir.z = Random.Range(0.1f, 0.5f);

            // dir is a struct, so each slot stores its own copy.
            partsDir[count] = dir;
        }

        this.enabled = false;
    }

    private void FixedUpdate()
    {
        desTime -= Time.fixedDeltaTime;

        for (int count = snowBallBody.childCount - 1; count >= 0; --count)
        {
            // The offset is added each fixed step without scaling by time, so the speed depends on
            // the fixed timestep; the child count must stay equal to partsDir's length.
            snowBallBody.GetChild(count).position += partsDir[count];
        }

        if(desTime<0f)
        {
            this.enabled = false;
            Destroy(this.gameObject);
        }
    }

    public void show()
    {
        // Only stops a non-kinematic rigidbody; enabling the break-apart motion is left to the
        // caller.
        if (this.rigidbody != null && !this.rigidbody.isKinematic)
        {
            this.rigidbody.velocity = Global.VECTOR_ZERO;
            this.rigidbody.angularVelocity = Global.VECTOR_ZERO;
        }
    }
}
