/*
 * Runs once, also in edit mode, and places every child at minus half the depth of the mesh on
 * "Object002", or "Object015" if that is absent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Ornament : MonoBehaviour
{
	void Update()
	{	
		enabled = false;
		
		Transform rootTrans = transform;
		
		Transform tarTrans = rootTrans.Find("Object002");
		
		if(tarTrans == null) tarTrans = rootTrans.Find("Object015");
		
		float halfDepth = tarTrans.GetComponent<MeshRenderer>().bounds.size.z * 0.5f;
		
		for(int i = rootTrans.childCount - 1; i >= 0; i--)
		{
			rootTrans.GetChild(i).localPosition = new Vector3(0, 0, -halfDepth);
		}
	}
}
