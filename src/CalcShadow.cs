/*
 * Each frame casts a ray straight down from the object, up to 50 units, against the layer mask; on
 * a hit it moves the object to 2 units above the hit point, keeping x and z. Without a hit,
 * nothing changes.
 */
using UnityEngine;

public class CalcShadow : MonoBehaviour
{
    public LayerMask layer = ~0;

    private Transform trans;
    private Ray ray = new Ray();
    private RaycastHit hit;
    private Vector3 originScale;

	// Use this for initialization
	void Awake ()
    {
        trans = transform;
        originScale = trans.localScale;
        this.enabled = true;
	}

	// Update is called once per frame
	void Update ()
    {
        ray.origin = trans.position;
        ray.direction = Global.VECTOR_DOWN;

        if (Physics.Raycast(ray, out hit, 50f, layer))
        {
            Vector3 pos = trans.position;
            pos.y = hit.point.y + 2;
            trans.position = pos;
        }
	}
}
