/*
 * Builds UI object trees from parsed XML node tables and passes the creation of controls and
 * components to callback fields that must be assigned before loading. LoadNode works depth-first:
 * it creates the control, loads its children under it, then applies transform, name, collider and
 * visibility. It then queues cross-references in mDelayRelation and registers the object by name.
 * After loading, SetLaterRelationEx hands each queued relation to the relation callbacks along
 * with a name map, so a control can point at one defined later, and then empties the queue. Prefab
 * loading follows the same path with its own map, resolved one prefab at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;

namespace NGUIPlus
{
  public static class NGUIPlus
  {
    /// <summary>
    /// These callbacks are invoked directly with no null check, so every one used by a load path
    /// must be assigned first.
    /// </summary>
    public delegate Component FuncAppendScript(GameObject obj, CtrlScriptParam parm);
    /// <summary>
    /// 加载组件部分
    /// </summary>
    public static FuncAppendScript AppendScript;
    public delegate void FuncSetLaterAttribute(CtrlDataParam parm, Component com);
    public static FuncSetLaterAttribute SetLaterAttribute;

    /// <summary>
    /// The parent is passed by ref, so the callback may reassign which object LoadPrefabsXmlNode
    /// treats as the parent.
    /// </summary>
    public delegate GameObject FuncLoadPrefabCtrl(CtrlDataParam parm, ref GameObject objParent, ref Component component);
    public static FuncLoadPrefabCtrl LoadPrefabCtrl;
    public delegate void FuncSetLaterRelation(LaterRelation relation, Dictionary<string, GameObject> mapCtrls);
    public static FuncSetLaterRelation SetLaterRelation;

    public delegate void FuncSetLaterScriptRelation(LaterRelation relation, Dictionary<string, GameObject> mapCtrls);
    public static FuncSetLaterScriptRelation SetLaterScriptRelation;
    // 组件创建
    public delegate GameObject FuncLoadCtrl(CtrlDataParam parm, GameObject objParent, ref Component component);
    //创建回调函数
    public static FuncLoadCtrl LoadCtrl;

    public delegate void FuncOnLoadPrefabXmlFinish(GameObject[] prefabs);
    public static FuncOnLoadPrefabXmlFinish OnLoadPrefabXmlFinish;

    /// <summary>
    /// Name-to-object map filled by LoadNode and AddCtrl and read by GetCtrl and by relation
    /// resolution.
    /// </summary>
    private static Dictionary<string, GameObject> m_mapCtrls = new Dictionary<string, GameObject>();
    public static GameObject GetCtrl(string name)
    {
      if (m_mapCtrls.ContainsKey(name))
        return m_mapCtrls[name];
      return null;
    }

    /// <summary>
    /// A duplicate name is logged but still overwrites the existing entry.
    /// </summary>
    public static void AddCtrl(GameObject obj)
    {
      if (m_mapCtrls.ContainsKey(obj.name))
        Debug.LogError("添加[" + obj.name + "]控件重复");
      m_mapCtrls[obj.name] = obj;
    }

    public static void DelCtrl(string objName)
    {
      if (m_mapCtrls.ContainsKey(objName))
        m_mapCtrls.Remove(objName);
    }
    /// <summary>
    /// mAnchors starts empty, so GetAnchor returns null until SetAnchor is called. mCurPath is the
    /// last file given to LoadXml; relations and error messages record it, and prefab loading
    /// records it too.
    /// </summary>
    static GameObject[] mAnchors = new GameObject[]{};
    static ArrayList mDelayRelation = new ArrayList();
    static string mCurPath = string.Empty;

    /// <summary>
    /// LoadAll resolves relations before the second Clear, so lookups during loading see the
    /// controls, but GetCtrl returns null for them afterwards.
    /// </summary>
    public static void LoadAllByEditor(string path, string fileName)
    {
      m_mapCtrls.Clear();
      LoadAll(path, fileName);
      m_mapCtrls.Clear();
    }

    /// <summary>
    /// Reads an index file in which each top-level "AllWnd" node lists child nodes whose "File"
    /// attribute is appended to path. LoadXml results are ignored, so a failed file does not change
    /// the return value. Relations are resolved once after all files, which allows a control to
    /// reference one in another file.
    /// </summary>
    public static bool LoadAll(string path, string fileName)
    {
      ArrayList xmlArr = XMLHandler.LoadPersistentXmL(path + fileName);
      if (xmlArr.Count <= 0)
      {
        return false;
      }
      foreach (Hashtable ht in xmlArr)
      {
        if ((ht[XMLHandler.NODE_NAME] as string) != "AllWnd")
          continue;
        if (!ht.ContainsKey(XMLHandler.NODES))
          continue;
        ArrayList nodes = ht[XMLHandler.NODES] as ArrayList;
        foreach (Hashtable node in nodes)
        {
          LoadXml(path + (string)node["File"]);
        }
      }

      SetLaterRelationEx(m_mapCtrls);
      return true;
    }

    /// <summary>
    /// Loads each top-level entry with no parent but does not resolve relations; LoadAll or
    /// SetRelation must follow. An exception stops at the failing node, while objects already
    /// created stay registered and their relations stay queued.
    /// </summary>
    public static bool LoadXml(string filePath)
    {
      mCurPath = filePath;
      ArrayList xmlArr = XMLHandler.LoadPersistentXmL(filePath);
      if (xmlArr.Count <= 0)
      {
        return false;
      }
      try
      {
        for (int i = 0; i < xmlArr.Count; ++i)
          LoadNode(xmlArr[i] as Hashtable, null);
      }
      catch (Exception exp)
      {
        string error = "Error: " + filePath + ".XML load failed!" + exp.Message;
        Debug.LogError(error);
        ErrorHandle.Instance().HandleException(error);
        return false;
      }

      return true;
    }

    public static void SetRelation()
    {
      SetLaterRelationEx(m_mapCtrls);
    }

    /// <summary>
    /// A node that is neither a control nor a script is ignored. Script nodes attach to objParent,
    /// which is null for a top-level entry. Children are loaded before the parent's relations are
    /// queued, so the children's relations come first.
    /// </summary>
    public static void LoadNode(Hashtable val, GameObject objParent)
    {
      CtrlDataParam param = NGuiPlusImport.GetParam(val);
      if (param != null)
      {
        Component com = null;
        //创建控件
        GameObject objChild = LoadCtrl(param, objParent, ref com);
        if (val.ContainsKey(XMLHandler.NODES))
        {
          ArrayList nodes = val[XMLHandler.NODES] as ArrayList;
          for (int j = 0; j < nodes.Count; ++j)
            LoadNode(nodes[j] as Hashtable, objChild);
        }

        // The rename happens here, so the map key below is parm.strName, not whatever name
        // LoadCtrl gave the object.
        SetCommonAttribute(objChild, param);
        SetLaterRelationParam(param, com);
        SetLaterAttribute(param, com);

        // An existing entry that compares equal to null, including a destroyed Unity object, is
        // overwritten without a log.
        if (m_mapCtrls.ContainsKey(objChild.name) 
          && (m_mapCtrls[objChild.name] != null))
          Debug.LogError(mCurPath + " Key[" + objChild.name + "]重复，请修改！");
        m_mapCtrls[objChild.name] = objChild;
      }
      else
      {
        CtrlScriptParam scriptPars = NGuiPlusImport.GetScriptParam(val);
        if (scriptPars == null)
          return;
        //添加脚本
        Component com = AppendScript(objParent, scriptPars);
        SetLaterRelationParam(scriptPars, com);
      }
    }

    /// <summary>
    /// Every type except UILabel, Gameobject and UISprite gets whole-number positions. A
    /// BoxCollider is added only when bCollider is set, and activation is applied last.
    /// </summary>
    private static void SetCommonAttribute(GameObject obj, CtrlDataParam parm)
    {
      //设置位置
      if (parm.strType == "UILabel" || parm.strType == "Gameobject" || parm.strType == "UISprite")
      {
        obj.transform.localPosition = new Vector3(parm.pos.x, parm.pos.y, parm.pos.z);
      }
      else
      obj.transform.localPosition = new Vector3(Mathf.RoundToInt(parm.pos.x), Mathf.RoundToInt(parm.pos.y), Mathf.RoundToInt(parm.pos.z));
      obj.transform.localScale = parm.scale;
      obj.transform.localRotation = parm.rotate;
      obj.name = parm.strName;
      if (parm.bCollider)
      {
        BoxCollider boxCol = obj.AddComponent<BoxCollider>();
        boxCol.center = parm.bounds.center;
        boxCol.size = parm.bounds.size;
      }
      obj.SetActive(parm.bVisible);
    }

    /// <summary>
    /// Empty targets are skipped. LaterRelation is a struct, so each non-empty target queues its own
    /// copy of the relation with that target.
    /// </summary>
    private static void AddParam(LaterRelation relation, string target)
    {
      if (string.IsNullOrEmpty(target))
        return;

      relation.strTargetName = target;
      mDelayRelation.Add(relation);
    }
    /// <summary>
    /// Only the listed types queue anything, and each non-empty name adds one entry; for example, a
    /// UISlider with foreground and thumb set but no eventReceiver queues two relations.
    /// </summary>
    private static void SetLaterRelationParam(CtrlDataParam parm, Component com)
    {
      LaterRelation relation = new LaterRelation();
      relation.data = parm;
      relation.component = com;
      relation.strFile = mCurPath;
      //保存关联物件
      if (parm.strType == "UIButton")
      {
        AddParam(relation, parm.tweenTarget);
      }
      else if (parm.strType == "UIInput")
      {
        AddParam(relation, parm.inputLabel);
        AddParam(relation, parm.eventReceiver);
      }
      else if (parm.strType == "UIScrollBar")
      {
        AddParam(relation, parm.background);
        AddParam(relation, parm.foreground);
      }
      else if (parm.strType == "UISlider")
      {
        AddParam(relation, parm.foreground);
        AddParam(relation, parm.thumb);
        AddParam(relation, parm.eventReceiver);
      }
      else if (parm.strType == "UIAnchor")
      {
        AddParam(relation, parm.widgetContainer);
        AddParam(relation, parm.panelContainer);
      }
    }

    /// <summary>
    /// Sets script and leaves data null, which is how SetLaterRelationEx routes these entries to
    /// SetLaterScriptRelation.
    /// </summary>
    private static void SetLaterRelationParam(CtrlScriptParam parm, Component com)
    {
      LaterRelation relation = new LaterRelation();
      relation.script = parm;
      relation.component = com;
      relation.strFile = mCurPath;
      //保存关联物件
      if (parm.strType == "UIScrollView")
      {
        AddParam(relation, parm.strHScrollBar); //UIProgressBar
        AddParam(relation, parm.strVScrollBar); //UIProgressBar
      }
      else if (parm.strType == "UIDragScrollView")
      {
        AddParam(relation, parm.strDraggablePanel);
      }
      else if (parm.strType == "UIPlayTween")
      {
        AddParam(relation, parm.eventReceiver);
        AddParam(relation, parm.tweenTarget);
      }
      else if (parm.strType == "TweenColor"
        || parm.strType == "TweenPosition"
        || parm.strType == "TweenScale"
        || parm.strType == "TweenAlpha"
        || parm.strType == "TweenRotation")
      {
        AddParam(relation, parm.eventReceiver);
      }
      else if (parm.strType == "UIButtonMessage")
      {
        AddParam(relation, parm.target);
      }
      else if (parm.strType == "UIButtonOffset"
        || parm.strType == "UIButtonScale"
        || parm.strType == "UIButtonColor")
      {
        AddParam(relation, parm.tweenTarget);

      }
      else if (parm.strType == "UIMessage")
      {
        AddParam(relation, parm.target);
      }
      else if (parm.strType == "UIToggle")
      {
        AddParam(relation, parm.eventReceiver);
        AddParam(relation, parm.radioButtonRoot);

        AddParam(relation, parm.checkSprite);
      }
      else if (parm.strType == "UIPopupList")
      {
        AddParam(relation, parm.eventReceiver);
        AddParam(relation, parm.textLabel);
      }
      else if (parm.strType == "UIStretch")
      {
        AddParam(relation, parm.uiCamera);
        AddParam(relation, parm.widgetContainer);
        AddParam(relation, parm.panelContainer);
      }
    }
    //延时查找
    private static void SetLaterRelationEx(Dictionary<string, GameObject> mapCtrls)
    {
      for (int i = 0; i < mDelayRelation.Count; ++i)
      {
        LaterRelation relation = (LaterRelation)mDelayRelation[i];
        if (relation.data != null)
          SetLaterRelation(relation, mapCtrls);
        else if (relation.script != null)
          SetLaterScriptRelation(relation, mapCtrls);
      }
      mDelayRelation.Clear();
    }

    /// <summary>
    /// Keeps a reference to the caller's array, so later changes to it are seen by GetAnchor.
    /// </summary>
    public static void SetAnchor(GameObject[] anchors)
    {
      mAnchors = new GameObject[anchors.Length];
      mAnchors = anchors;
    }
    /// <summary>
    /// Linear search returning the first anchor with a matching name, or null.
    /// </summary>
    public static GameObject GetAnchor(string strName)
    {
      foreach (GameObject anchor in mAnchors)
      {
        if (anchor.name == strName)
          return anchor;
      }
      return null;
    }

    private static Dictionary<string, GameObject> m_mapPrefabCtrls = new Dictionary<string, GameObject>();
    private static ArrayList mObjContainer = new ArrayList();

    /// <summary>
    /// Needs an anchor named "Prefab_Anchor"; without one, the .gameObject access throws, the
    /// exception is caught and the method returns false. The prefab map is cleared for each prefab,
    /// so relations resolve only within the same prefab. mObjContainer accumulates results across
    /// calls, including root for a script-only entry and null for an unrecognised one.
    /// </summary>
    public static bool LoadPrefabsXml(ArrayList data)
    {
      if (data == null || data.Count <= 0)
        return false;

      try
      {
        //先把一个prefab里的节点数据都读完
        GameObject root = GetAnchor("Prefab_Anchor").gameObject;

        m_mapPrefabCtrls.Clear();
        foreach (Hashtable prefab in data)
        {
          //import par
          GameObject obj = LoadPrefabsXmlNode(prefab, root);
          SetLaterRelationEx(m_mapPrefabCtrls);
          mObjContainer.Add(obj);
          m_mapPrefabCtrls.Clear();
        }
      }
      catch (Exception exp)
      {
        ErrorHandle.Instance().HandleException(exp);
        return false;
      }
      return true;
    }

    /// <summary>
    /// Passes every object collected by LoadPrefabsXml so far; OnLoadPrefabXmlFinish must be
    /// assigned.
    /// </summary>
    public static void LoadPrefabFinish()
    {
      OnLoadPrefabXmlFinish(NGUITools.ToArray<GameObject>(mObjContainer));
    }

    /// <summary>
    /// Mirrors LoadNode but uses LoadPrefabCtrl and the prefab map, and returns the created object,
    /// the parent for a script node, or null. Unlike LoadNode, it logs any existing key, even one
    /// whose value is null.
    /// </summary>
    public static GameObject LoadPrefabsXmlNode(Hashtable val, GameObject objParent)
    {
      CtrlDataParam param = NGuiPlusImport.GetParam(val);
      if (param != null)
      {
        Component com = null;
        //创建控件
        GameObject objChild = LoadPrefabCtrl(param, ref objParent, ref com);
        if (val.ContainsKey(XMLHandler.NODES))
        {
          ArrayList nodes = val[XMLHandler.NODES] as ArrayList;
          foreach (Hashtable node in nodes)
          {
            LoadPrefabsXmlNode(node, objChild);
          }
        }

        SetCommonAttribute(objChild, param);
        SetLaterRelationParam(param, com);
        SetLaterAttribute(param, com);

        if (m_mapPrefabCtrls.ContainsKey(objChild.name))
          Debug.LogError(mCurPath + " Key[" + objChild.name + "]重复，请修改！");
        m_mapPrefabCtrls[objChild.name] = objChild;
        return objChild;
      }
      else
      {
        CtrlScriptParam scriptParam = NGuiPlusImport.GetScriptParam(val);
        if (scriptParam == null)
          return null;
        //添加脚本
        Component com = AppendScript(objParent, scriptParam);
        SetLaterRelationParam(scriptParam, com);

        return objParent;
      }
    }
  }
}
