/*
 * Android bridge that, in Start, calls the static OnCreate of the Java class com.Unity.GameFacade
 * with the current Unity activity and keeps the returned object. Each release of the primary mouse
 * button then calls that object's toast method with a fixed message, and Escape quits the
 * application.
 */
using UnityEngine;
using System;

public class Toast : MonoBehaviour {
    AndroidJavaClass javaClass;
    AndroidJavaObject javaObj;

	void Awake () {
	
	}

	// Use this for initialization
	void Start () {
        try
        {
            javaClass = new AndroidJavaClass("com.Unity.GameFacade");

            if (javaClass != null)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        javaObj = javaClass.CallStatic<AndroidJavaObject>("OnCreate", new object[] { jo });

                        Debug.Log("create success");
                    }
                }
            }
            else
            {
                Debug.LogError("Awake: com.Unity.GameFacade is null");
            }
        }
        catch (Exception ex)
        {
            // Any exception during setup is logged as a warning and leaves javaObj null, which
            // Update checks before calling.
            Debug.LogWarning(ex.StackTrace);
            javaClass = null;
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetMouseButtonUp(0))
        {
            if (javaObj != null)
            {
                javaObj.Call("toast", new object[] {"from unity msg, success"});
            }
        }
        else if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
	}
}
