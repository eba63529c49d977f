/*
 * A loading screen that saves local data, picks a random tip index and switches scenes after half
 * a second.
 */
using UnityEngine;
using System;

public class Loading : MonoBehaviour {

    public static int tipIdx = 0;

    private void Awake()
    {
        this.enabled = false;
    }

	private void FixedUpdate () {
	
	}

    public void Load(string level)
    {
        // Saving comes first, so local data is written before the scene is replaced.
        LocalDB.save();
        gameObject.SetActive(true);

        // The integer overload of Random.Range excludes the upper bound, so tipIdx runs from 0 to
        // TOTAL_TIP_NUM minus 1.
        tipIdx = UnityEngine.Random.Range(0, Global.TOTAL_TIP_NUM);

        GameTimer.Start(0.5f, 1, null, delegate() {
            Application.LoadLevel(level);
        }, true);

        this.enabled = true;
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
