/*
 * From the editor, counts the objects in this object's subtree, itself included, whose name equals
 * objName exactly; countObj recurses through every child. It logs the total once and disables
 * itself.
 */
using UnityEngine;
using LitJson;
using System;

[ExecuteInEditMode]
public class ObjCount : MonoBehaviour
{
    public string objName = string.Empty;

    private int count = 0;

    // Update is called once per frame
    void Update()
    {
        count = 0;
        countObj(transform);

        Debug.Log(objName + ".count: " + count);
        this.enabled = false;
    }

    void countObj(Transform trans)
    {
        if (trans.name.Equals(objName))
        {
            count++;
        }
        // This loop's count is a local index that hides the field; the increment above still
        // updates the field.
        for (int count = trans.childCount-1; count >= 0; --count)
        {
            countObj(trans.GetChild(count));
        }
    }
}
