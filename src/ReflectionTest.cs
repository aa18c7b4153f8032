/*
 * Walks an object's public properties by reflection and logs each one's name, value, type and
 * primitive flag, recursing into non-primitive properties. Start fills a RefClass with a nested
 * RefSubClass and passes it to the serializer, then logs the string it returns, which is always
 * empty.
 */
using UnityEngine;
using System;
using System.Reflection;

public class RefSubClass
{
    public int subAAA { set; get; }
    public int subBBB { set; get; }
    public int subCCC { get; set; }
    public int subDDD { get; set; }

    public void KKK()
    { 

    }
}

public class RefClass
{
    public int aaa { get; set; }
    public int bbb { get; set; }
    public float fff { get; set; }
    public float faa { get; set; }
    public RefSubClass subCls { get; set; }
}

public class ReflectionTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
        RefClass refC = new RefClass();
        refC.aaa = 100;
        refC.bbb = 200;
        refC.fff = 0.5f;
        refC.faa = 45234.434f;
        refC.subCls = new RefSubClass();
        refC.subCls.subAAA = 1111;
        refC.subCls.subBBB = 222;
        refC.subCls.subCCC = 3333;
        refC.subCls.subDDD = 444;

        string str = SerializeToJson(typeof(RefClass), refC);
        Debug.Log(str);
        DeSerializeToInstance(str, refC);
	}

    public string SerializeToJson(System.Type type, object dataInstance)
    {
        PropertyInfo[] propertyInfos = type.GetProperties();
        for (int i = 0; i < propertyInfos.Length; ++i)
        {
            // For refC.aaa this logs "aaa : 100   System.Int32   True".
            Debug.Log(
                propertyInfos[i].Name + " : " + 
                propertyInfos[i].GetValue(dataInstance, null) + "   " +
                propertyInfos[i].PropertyType + "   "+
                propertyInfos[i].PropertyType.IsPrimitive);
            // int and float are primitive, so only subCls leads into a nested call, which then
            // lists RefSubClass's four int properties. subCls must hold an object, because the
            // nested call reads properties from that value.
            if (propertyInfos[i].PropertyType.IsPrimitive == false)
            {
                SerializeToJson(propertyInfos[i].PropertyType, propertyInfos[i].GetValue(dataInstance, null));
            }
        }
        return string.Empty;
    }

    public void DeSerializeToInstance<T>(string jsonStr, T instance)
    {
        
    }

	// Update is called once per frame
	void Update () {
	
	}
}
