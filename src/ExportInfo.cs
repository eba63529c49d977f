/*
 * Exports the layout of this object's direct children to a JSON text file from the editor. On
 * Update it disables itself and builds one record per child from the part of the child's name
 * before any '-' and rounded transform values, then writes the array under Assets/Resources/Data
 * in a folder chosen by type. SCENE records hold position, ORNAMENT adds euler angles, and PROP
 * reads an Item component for id and trigger distance and adds angles and scale. writeInfo is
 * registered as the LitJson exporter for every record class, and writeFile names the file after
 * the parent object.
 */
using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using LitJson;

[ExecuteInEditMode]
public class ExportInfo : MonoBehaviour {

    private const string ORNAMENT_LAYER = "Ornament";   // 装饰品
    private const string SCENE_LAYER = "Default";

    public enum Type
    {
        SCENE,
        ORNAMENT,
        PROP
    }

    public Type type = Type.SCENE;

	void Update ()
    {
        // Disabling first makes each enable produce a single export.
        this.enabled = false;

        Transform trans = this.transform;
        int count = trans.childCount;
        int index = 0;
        // One entry per direct child, in hierarchy order (a PROP child without an Item has none).
        BaseInfo[] infoArr = new BaseInfo[count];
        Transform goTrans = null;
        BaseInfo info = null;

        string[] tmpArr=null;
        string str = null;
        Vector3 vec = Vector3.zero;
        Vector3 vec2 = Vector3.zero;

        Item item = null;
	    if(type == Type.ORNAMENT)
        {
            for (; index < count; ++index)
            {
                goTrans = trans.GetChild(index);
                str = goTrans.name;
                // For example, "Tree-3" splits into "Tree" and "3", and "Tree" is kept; a name
                // without '-' is used whole.
                tmpArr = str.Split(new char[] { '-' });
                if (tmpArr.Length > 1)
                {
                    Debug.Log("success !!! \n" + str + ", after split is " + tmpArr[0] + " , " + tmpArr[1]);
                    str = tmpArr[0];
                }
                else
                {
                    Debug.LogError("error!!! \n" + str + ", is not split with '_' , will use " + str + " !!!");
                }
                vec = goTrans.position;
                vec2 = goTrans.eulerAngles;
                // Math.Round rounds to the nearest whole number with ties to even, so 2.5 gives 2
                // and 3.6 gives 4.
                info = new OrnamentInfo(str, 
                                        (float)Math.Round(vec.x), 
                                        (float)Math.Round(vec.y), 
                                        (float)Math.Round(vec.z), 
                                        (float)Math.Round(vec2.x), 
                                        (float)Math.Round(vec2.y), 
                                        (float)Math.Round(vec2.z));
                infoArr[index] = info;
            }
        }
        else if(type == Type.PROP)
        {
            for (; index < count; ++index)
            {
                goTrans = trans.GetChild(index);
                str = goTrans.name;
                tmpArr = str.Split(new char[] { '-' });
                if (tmpArr.Length > 1)
                {
                    Debug.Log("success !!! \n" + str + ", after split is " + tmpArr[0] + " , " + tmpArr[1]);
                    str = tmpArr[0];
                }
                else
                {
                    Debug.LogError("error!!! \n" + str + ", is not split with '_' , will use " + str + " !!!");
                }
                // Only children with an Item component build an ItemInfo; any other child is left out.
                item = goTrans.GetComponent<Item>();
                // Resetting info stops a child without Item from reusing the previous child's
                // record.
                info = null;
                if (item != null)
                {
                    vec2 = goTrans.eulerAngles;
                    info = new ItemInfo(str,
                        item.id,
                        (float)Math.Round(item.triggerDis),
                        (float)Math.Round(goTrans.position.x),
                        (float)Math.Round(goTrans.position.y),
                        (float)Math.Round(goTrans.position.z),
                        (float)Math.Round(goTrans.eulerAngles.x),
                        (float)Math.Round(goTrans.eulerAngles.y),
                        (float)Math.Round(goTrans.eulerAngles.z),
                        (float)Math.Round(goTrans.localScale.x),
                        (float)Math.Round(goTrans.localScale.y),
                        (float)Math.Round(goTrans.localScale.z));
                }
                infoArr[index] = info;
            }
        }
        else if(type == Type.SCENE)
        {
            for (; index < count; ++index)
            {
                goTrans = trans.GetChild(index);
                str = goTrans.name;
                tmpArr = str.Split(new char[] { '-' });
                if (tmpArr.Length > 1)
                {
                    Debug.Log("success !!! \n" + str + ", after split is " + tmpArr[0] + " , " + tmpArr[1]);
                    str = tmpArr[0];
                }
                else
                {
                    Debug.LogError("error!!! \n" + str + ", is not split with '_' , will use " + str + " !!!");
                }
                vec = goTrans.position;
                info = new BaseInfo(str, (float)Math.Round(vec.x), (float)Math.Round(vec.y), (float)Math.Round(vec.z));
                infoArr[index] = info;
            }
        }        

        // All three classes are registered, so each record goes through writeInfo whatever its
        // class.
        JsonMapper.RegisterExporter<BaseInfo>(writeInfo);
        JsonMapper.RegisterExporter<OrnamentInfo>(writeInfo);
        JsonMapper.RegisterExporter<ItemInfo>(writeInfo);
        // Null slots are dropped, so five PROP children with two lacking Item export three
        // objects.
        writeFile(JsonMapper.ToJson(Array.FindAll(infoArr, entry => entry != null)));

    }

    // LitJson writes a whole float without a decimal point, which Game's (double) reads refuse, so
    // the floats are written as doubles ("x":13.0).
    private static void writeInfo(BaseInfo info, JsonWriter writer)
    {
        writer.WriteObjectStart();
        // GetFields returns the public instance fields, inherited ones included, so an ItemInfo
        // also writes name, x, y and z, each keyed by its field name.
        foreach (FieldInfo field in info.GetType().GetFields())
        {
            writer.WritePropertyName(field.Name);
            object value = field.GetValue(info);
            if (value is float)
            {
                writer.Write((double)(float)value);
            }
            else
            {
                // Non-float fields, such as name and id, use LitJson's normal output.
                JsonMapper.ToJson(value, writer);
            }
        }
        writer.WriteObjectEnd();
    }

    //写出Json 到本地
    private void writeFile(string content)
    {
        // For example, a parent named "Level1" with type SCENE gives
        // Assets/Resources/Data/Scene/SceneLevel1.txt.
        string fileName = this.transform.parent.name + ".txt";
        StreamWriter sw = null;
        switch(type)
        {
            case Type.SCENE:
                fileName = "Assets/Resources/Data/Scene/Scene" + fileName;
                break;
            case Type.ORNAMENT:
                fileName = "Assets/Resources/Data/Ornament/Ornament" + fileName;
                break;
            case Type.PROP:
                fileName = "Assets/Resources/Data/Prop/Props" + fileName;
                break;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        // CreateText replaces any existing file of that name.
        sw = File.CreateText(fileName);
        sw.WriteLine(content);
        sw.Close();

        //读取测试
        StreamReader sr = File.OpenText(fileName);
        // The JSON is written as one line, so this first line is the whole export, which is logged
        // as a check.
        string input = sr.ReadLine();
        Debug.Log(input);
        sr.Close();
    }
}




/// <summary>
/// writeInfo writes these public fields by name, so renaming a field renames its JSON key.
/// </summary>
public class BaseInfo
{
    public string name;
    public float x;
    public float y;
    public float z;

    public BaseInfo(string name, float x, float y, float z)
    {
        this.name = name;
        this.x = x;
        this.y = y;
        this.z = z;
    }
}
public class OrnamentInfo : BaseInfo
{
    /// <summary>
    /// Rounded euler angles of the child.
    /// </summary>
    public float aX;
    public float aY;
    public float aZ;

    public OrnamentInfo(string name, float x, float y, float z, float aX, float aY, float aZ)
        : base(name, x, y, z)
    {
        this.aX = aX;
        this.aY = aY;
        this.aZ = aZ;
    }
}
public class ItemInfo : BaseInfo
{
    public int id;
    public float triDis; // Trigger distance
    public float aX;
    public float aY;
    public float aZ;
    /// <summary>
    /// Rounded local scale of the child.
    /// </summary>
    public float sX;
    public float sY;
    public float sZ;

    public ItemInfo(string name, int id, float triDis, float pX, float pY, float pZ, float aX, float aY, float aZ, float sX, float sY, float sZ)
        : base(name, pX, pY, pZ)
    {
        this.id = id;
        this.triDis = triDis;
        this.aX = aX;
        this.aY = aY;
        this.aZ = aZ;
        this.sX = sX;
        this.sY = sY;
        this.sZ = sZ;
    }
}
