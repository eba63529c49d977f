/*
 * Logs time values from the editor: whole seconds since the Unix epoch computed from local time
 * rather than UTC, the default string of the current time, and that string parsed back into a
 * DateTime.
 */
using UnityEngine;
using System;


[ExecuteInEditMode]
public class Test : MonoBehaviour {

    private Transform trans;

	private void Awake ()
    {
        // Update runs only after something enables the component again, and it then disables
        // itself after one pass.
        this.enabled = false;
	}

    void Update()
    {
        trans = this.transform;

        int num = (int)((DateTime.Now - new System.DateTime(1970, 1, 1)).TotalSeconds);
        Debug.LogError("TotalSeconds.TimeStamp: " + num);

        Debug.LogError("ToString: " + DateTime.Now.ToString());

        string nowStr = DateTime.Now.ToString();
        Debug.LogError("Reverse: " + DateTime.Parse(nowStr));

        this.enabled = false;
    }

}
