/*
 * Turns XML-derived hashtables and text into scene object descriptions and Unity vectors and
 * colours, and formats them back as text. XMLHandler output is a list of hashtables whose child
 * nodes sit under XMLHandler.NODES; LoadSceneObjectList walks that tree depth-first, and GetParam
 * converts each node into a SceneDataParam. The parsers accept comma-separated numbers with
 * optional spaces and parentheses, which covers the parenthesis-free form the Transform methods
 * write.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

public class SceneDataParam
{
	public String strType;
	public String strName;
	/// <summary>
	/// These defaults stay when a node has no Pos, Scale or Rotate entry.
	/// </summary>
	public Vector3 pos = Vector3.zero;
	public Vector3 scale = Vector3.one;
	public Quaternion rotate = Quaternion.identity;
}

/// <summary>
/// 导入类
/// </summary>
public class Import
{
    private static String headColor = "RGBA";
            
    /// <summary>
    /// 加载TK2dObject数据
    /// </summary>
    public static void LoadTK2dObjectList(string strXmlContent, ref List<string> vecObject)
    {
        // Only top-level entries with a child list contribute; each child's "name" value is
        // appended, and duplicates are kept.
        ArrayList list = XMLHandler.ParseXML(strXmlContent);
        if (list.Count <= 0)
        {
            return;
        }

        foreach (Hashtable val in list)
        {
            if (!val.ContainsKey(XMLHandler.NODES))
            {
                continue;
            }

            ArrayList nodelList = val[XMLHandler.NODES] as ArrayList;

            foreach (Hashtable node in nodelList)
            {
                vecObject.Add(node["name"] as String);
            }
        }
    }
    
    /// <summary>
    /// 加载场景数据
    /// </summary>
    public static void LoadSceneObjectList(Hashtable val, ref List<SceneDataParam> vecObject)
    {
        // GetParam never returns null, so every node, the root included, is appended before its
        // children: a root with two leaf children yields three entries in that order.
        SceneDataParam param = GetParam(val);
        if (param != null)
        {
            vecObject.Add(param);
        }

        if (val.ContainsKey(XMLHandler.NODES))
        {
            ArrayList nodelList = val[XMLHandler.NODES] as ArrayList;

            for (int i = 0; i < nodelList.Count; ++i)
            {
                LoadSceneObjectList(nodelList[i] as Hashtable, ref vecObject);
            }
        }
    }  

    public static SceneDataParam GetParam(Hashtable val)
    {
        SceneDataParam param = new SceneDataParam();
        param.strName = val[XMLHandler.NODE_NAME] as String;

        if (val.ContainsKey("Type"))
        {
            param.strType = (String)val["Type"];
        }
        if (val.ContainsKey("prefab"))
        {
            // A "prefab" attribute overrides the node name read above.
            param.strName = (String)val["prefab"];
        }

        if (val.ContainsKey("Pos"))
        {
            param.pos = GetVec3((String)val["Pos"]);
        }   
        if (val.ContainsKey("Rotate"))
        {
            // The four numbers are used as the quaternion's x, y, z and w, not as Euler angles.
            Vector4 qrotate = GetVec4((String)val["Rotate"]);

            param.rotate = new Quaternion(qrotate.x, qrotate.y, qrotate.z, qrotate.w);
        }
        if (val.ContainsKey("Scale"))
        {
            param.scale = GetVec3((String)val["Scale"]);
        } 
        
        return param;
    }

    public static Vector2 GetVec2(String str)
    {
        // Only leading and trailing spaces and parentheses are trimmed: " (1.5, 2)" becomes "1.5,
        // 2" and splits into two parts. Fewer parts than needed gives zero; extra parts are
        // ignored.
        str = str.Trim(new char[] { ' ', '(', ')' });

        String[] vec = str.Split(new char[] { ',' });
        if (vec.Length < 2)
            return Vector2.zero;
        
        return new Vector2(float.Parse(vec[0]), float.Parse(vec[1]));
    }
    
    public static Vector3 GetVec3(String str)
    {
        str = str.Trim(new char[] { ' ', '(', ')' });
        
        String[] vec = str.Split(new char[] { ',' });
        if (vec.Length < 3)
            return Vector3.zero;

        return new Vector3(float.Parse(vec[0]), float.Parse(vec[1]), float.Parse(vec[2]));      
    }
    
    public static Vector4 GetVec4(String str)
    {
        str = str.Trim(new char[] { ' ', '(', ')' });

        String[] vec = str.Split(new char[] { ',' });
        if (vec.Length < 4)
            return Vector4.zero;
        
        return new Vector4(float.Parse(vec[0]), float.Parse(vec[1]), float.Parse(vec[2]), float.Parse(vec[3]));
    }

    public static Color GetColor(String str)
    {       
        // Text up to and including the last "RGBA" is dropped: "RGBA(1, 0.5, 0, 1)" leaves "(1,
        // 0.5, 0, 1)", which is trimmed and split into four invariant-culture numbers; fewer than
        // four gives white.
        int idx = str.LastIndexOf(headColor);
        String strVal;
        if (idx != -1)
        {
            strVal = str.Substring(idx + headColor.Length);
        }
        else
        {
            strVal = str;
        }
        
        strVal = strVal.Trim(new char[]{' ', '(', ')'});

        String[] vec = strVal.Split(new char[]{','});
        if (vec.Length < 4)
            return Color.white;

        return new Color(float.Parse(vec[0], CultureInfo.InvariantCulture), float.Parse(vec[1], CultureInfo.InvariantCulture), float.Parse(vec[2], CultureInfo.InvariantCulture), float.Parse(vec[3], CultureInfo.InvariantCulture));
    }
    
    public static String TransformColor(Color color)
    {
        // The f format writes two decimals, so 0.5 becomes "0.50".
        return String.Format(CultureInfo.InvariantCulture, "{0:f},{1:f},{2:f},{3:f}", color.r, color.g, color.b, color.a);
    }
    
    public static String TransformVector2(Vector2 vec)
    {
        // One decimal only: (3.46, 2) becomes "3.5,2.0", so reading it back with GetVec2 loses
        // precision.
        return String.Format("{0:f1},{1:f1}", vec.x, vec.y);
    }
    
    public static String TransformVector3(Vector3 vec)
    {
        return String.Format("{0:f1},{1:f1},{2:f1}", vec.x, vec.y, vec.z);
    }
    
    public static String TransformVector4(Vector4 vec)
    {
        return String.Format("{0:f1},{1:f1},{2:f1},{3:f1}", vec.x, vec.y, vec.z, vec.w);
    }
}
