/*
 * Static helpers that return Unity random numbers in a range and load or instantiate prefabs from
 * NGUIResourceMgr's TK2D store.
 */
using UnityEngine;



public class TK2DExport
{
    //随机数
    public static int RangeInt(int nMin, int nMax) 
    {
        // Unity's int Range excludes nMax, so RangeInt(1, 4) gives 1, 2 or 3. The float version
        // below includes both ends.
        return Random.Range(nMin, nMax);
    }

    public static float RangeFloat(float fMin, float fMax)
    {
        return Random.Range(fMin, fMax);
    }

    public static void ShowHud(string value, Vector3 pos, Vector3 scale
     , Color color, float stayDuration, bool bNormal)
    {
    }

    public static GameObject GetPrefab(string strName)
    {       
        return NGUIResourceMgr.GetTK2DPrefab(strName);
    }
    
    /// <summary>
    /// A missing prefab returns null. Otherwise the clone gets a zero local position, identity
    /// rotation and unit scale, and is renamed to strName so it loses the "(Clone)" suffix Unity
    /// adds.
    /// </summary>
    public static GameObject CreateModel(string strName)
    {
        GameObject prefab = NGUIResourceMgr.GetTK2DPrefab(strName);
        if (prefab == null)
        {
            return null;
        }
        
        GameObject go = Object.Instantiate(prefab) as GameObject;
        Transform trans = go.transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        trans.name = strName;

        return go;
    }
}
