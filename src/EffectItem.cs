/*
 * Shows an effect at the given point raised to height 5, then destroys the effect object after
 * three seconds.
 */
using UnityEngine;

//特效类
public class EffectItem : Item {

	// Use this for initialization
	void Awake () {
        enabled = false;
	}
	
    public void reset(Vector3 vector)
    {
        gameObject.SetActive(true);
        vector.y = 5f;
        transform.position = vector;

        //3秒销毁本身
        GameTimer.Start(3f, 1, null, () =>
        {
            // Skips the destroy if the object is already gone.
            if (this != null)
            {
                Destroy(gameObject);
            }
            return;
        }, true);
    }
}
