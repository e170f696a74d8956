/*
 * Singleton that connects NGUIPlus's XML UI loader to this game's NGUI controls. Its constructor
 * hands NGUIPlus the private builders: these create control and script components, set late
 * attributes, and wire relations between named controls once all of them exist; finished prefab
 * arrays go to NGUIResourceMgr. The callbacks are in place only after the first Instance() call.
 * The public methods mostly pass through to NGUIPlus's static API, and LoadPrefabsXml feeds it
 * prefab data taken from DataSync.
 */
using UnityEngine;
using System.Collections;
using NGUIPlus;
using MySync;

public class XmlToNGUI
{
    private static XmlToNGUI s_Instance = null;

    /// <summary>
    /// Runs once, from the first Instance() call; it also creates the NGUIResourceMgr singleton to
    /// pass its finish handler.
    /// </summary>
    private XmlToNGUI()
    {
        NGUIPlus.NGUIPlus.AppendScript = AppendScript;
        NGUIPlus.NGUIPlus.SetLaterAttribute = SetLaterAttribute;
        NGUIPlus.NGUIPlus.LoadPrefabCtrl = LoadPrefabCtrl;
        NGUIPlus.NGUIPlus.SetLaterRelation = SetLaterRelation;
        NGUIPlus.NGUIPlus.SetLaterScriptRelation = SetLaterScriptRelation;
        NGUIPlus.NGUIPlus.LoadCtrl = LoadCtrl;
        NGUIPlus.NGUIPlus.OnLoadPrefabXmlFinish = NGUIResourceMgr.Instance().OnLoadPrefabXmlFinish;
    }
     
    public static string filePath = "StreamingAssets/xml/ui/";

    public static XmlToNGUI Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new XmlToNGUI();
        }

        return s_Instance;
    }

    public GameObject GetCtrl(string name)
    {
        return NGUIPlus.NGUIPlus.GetCtrl(name);
    }

    //增加动态创建的控件
    //对GetCtrl的扩展，方便脚本看到返回的控件
    public void AddCtrl(GameObject obj)
    {
        NGUIPlus.NGUIPlus.AddCtrl(obj);
    }

    //删除动态创建的控件,不删除预置，仅释放表中的名字
    public void DelCtrl(string objName)
    {
        NGUIPlus.NGUIPlus.DelCtrl(objName);
    }

    public void LoadAllByEditor(string path, string fileName)
    {
        NGUIPlus.NGUIPlus.LoadAllByEditor(path, fileName);
    }

    public bool LoadAll(string path, string fileName)
    {
        return NGUIPlus.NGUIPlus.LoadAll(path, fileName); 
    }

    public bool LoadXml(string filePath)
    {
        return NGUIPlus.NGUIPlus.LoadXml(filePath);
    }

    public void SetRelation()
    {
        NGUIPlus.NGUIPlus.SetRelation();
    }

    public void LoadNode(Hashtable val, GameObject objParent)
    {
        NGUIPlus.NGUIPlus.LoadNode(val, objParent);
    }

    //根据控件，控件自己调整界面布局
    private GameObject LoadCtrl(CtrlDataParam parm, GameObject objParent, ref Component component)
    {
        // Without a parent the control goes under the anchor named in strAnchor, which must exist.
        if (objParent == null)
        {
            objParent = GetAnchor(parm.strAnchor).gameObject;
        }

        // The created component goes back through the ref parameter; a type this class does not
        // create gives a plain child object and a null component.
        component = CreateCtrl(parm, objParent);
        if (component == null)
        {
            return NGUITools.AddChild(objParent);
        }

        return component.transform.gameObject;
    }

    private Component CreateCtrl(CtrlDataParam parm, GameObject objParent)
    {
        // Only NGUI base control types are built here; anything else returns null.
        if (!NGUIXmlDefine.IsNGUIBaseScript(parm.strType))
        {
            return null;
        }

        // Adds a child carrying a component of the type named by strType, then InitCtrl applies
        // the XML values.
        Component com = NGUITools.AddChild(objParent, parm.strType);
        UIImport.InitCtrl(com, parm);

        return com;
    }

    //挂载脚本
    private Component AppendScript(GameObject obj, CtrlScriptParam parm)
    {
        // User scripts are added bare; every other script type is also initialised from the XML
        // values.
        if(NGUIXmlDefine.IsNGUIUserScript(parm.strType))
        {
            return obj.AddComponent(parm.strType);
        }

        Component com = obj.AddComponent(parm.strType);
        UIImport.InitScript(com, parm);

        return com;
    }

    //设置特殊属性,在所有脚本加载完毕，控件还有对应关系时进行
    private void SetLaterAttribute(CtrlDataParam parm, Component com)
    {
        // Only UIScrollBar gets a late attribute; the as-cast plus bool test skips a component of
        // another type.
        if (parm.strType == "UIScrollBar")
        {
            UIScrollBar scrollBar = com as UIScrollBar;
            if(scrollBar)
            {
                scrollBar.alpha = parm.alpha;
            }
        }
    }

    //设置控件-关系：控件增加完成之后特殊挂接的脚本
    private void SetLaterRelation(NGUIPlus.LaterRelation relation, System.Collections.Generic.Dictionary<string, GameObject> mapCtrls) 
    {
        string strTargetName = relation.strTargetName;
        CtrlDataParam parm = relation.data;
        Component com = relation.component;

        // An empty target means there is no relation; an unknown name logs the control, type,
        // target and file; a known name with a null object logs a separate error.
        if (string.IsNullOrEmpty(strTargetName))
        {
            return;
        }

        if (!mapCtrls.ContainsKey(strTargetName))
        {
            string strError = string.Format("{0}[{1}]设置关系控件[{2}]失败，请检查配置！{3}"
                , parm.strName, parm.strType, strTargetName, relation.strFile);
            Debug.LogError(strError);
            return;
        }

        GameObject obj = mapCtrls[strTargetName];
        if (obj == null)
        {
            Debug.LogError("未找到控件[" + strTargetName + "]，关系绑定失败！");
            return;
        }


        // Chosen by the XML type; the component is cast with as and used without a check, so it
        // must be of the named type.
        if (parm.strType == "UIButton")
        {
            UIButton uiButton = com as UIButton;
            uiButton.tweenTarget = obj;
        }
        else if (parm.strType == "UIInput")
        {
            UIInput input = com as UIInput;

            // Each call carries one target name, so a control with several targets is wired over
            // several calls, each setting only the fields whose XML name matches.
            if (parm.inputLabel == strTargetName)
            {
                input.label = obj.GetComponent<UILabel>();
            }

            if (parm.selectOnTab == strTargetName)
            {
                input.selectOnTab = obj;
            }
        }
        else if (parm.strType == "UIScrollBar")
        {
            UIScrollBar scrollBar = com as UIScrollBar;

            if(parm.background == strTargetName)
            {
                scrollBar.backgroundWidget = obj.GetComponent<UISprite>();
            }
            if(parm.foreground == strTargetName)
            {
                scrollBar.foregroundWidget = obj.GetComponent<UISprite>();
            }
            if(parm.thumb == strTargetName)
            {
                scrollBar.thumb = obj.transform;
            }
        }
        else if (parm.strType == "UISlider")
        {
            UISlider sliderBar = com as UISlider;
            if (parm.foreground == strTargetName)
            {
                sliderBar.foregroundWidget = obj.GetComponent<UIWidget>();
            }
            if (parm.thumb == strTargetName)
            {
                sliderBar.thumb = obj.transform;
            }
            // The slider value is set on every UISlider relation call, whichever target matched.
            sliderBar.value = parm.sliderValue;
        }
        else if (parm.strType == "UIAnchor")
        {
            UIAnchor ctrl = com as UIAnchor;
            if (parm.widgetContainer == strTargetName)
            {
                ctrl.container = obj;
            }
        }
    }
    
    //设置脚本-关系：控件增加完成之后特殊挂接的脚本
    private void SetLaterScriptRelation(NGUIPlus.LaterRelation relation, System.Collections.Generic.Dictionary<string, GameObject> mapCtrls) 
    {
        string strTargetName = relation.strTargetName;
        CtrlScriptParam parm = relation.script;
        Component com = relation.component;

        // Same target checks as SetLaterRelation, applied to scripts instead of controls.
        if (string.IsNullOrEmpty(strTargetName))
        {
            return;
        }

        if (!mapCtrls.ContainsKey(strTargetName))
        {
            string strError = string.Format("{0}[{1}]设置关系控件[{2}]失败，请检查配置！{3}"
                , parm.strName, parm.strType, strTargetName, relation.strFile);
            Debug.LogError(strError);
            return;
        }

        GameObject obj = mapCtrls[strTargetName];
        if (obj == null)
        {
            Debug.LogError("未找到控件[" + strTargetName + "]，关系绑定失败！");
            return;
        }

        if (parm.strType == "UIScrollView")
        {
            UIScrollView scrollView = com as UIScrollView;
            if (parm.strHScrollBar == strTargetName)
            {
                scrollView.horizontalScrollBar = obj.GetComponent<UIScrollBar>();
            }
            if (parm.strVScrollBar == strTargetName)
            {
                scrollView.verticalScrollBar = obj.GetComponent<UIScrollBar>();
            }
        }
        else if (parm.strType == "UIDragScrollView")
        {
            UIDragScrollView dragScrollView = com as UIDragScrollView;
            dragScrollView.scrollView = obj.GetComponent<UIScrollView>();
        }
        else if (parm.strType == "TweenColor")
        {
            TweenColor tweenColor = com as TweenColor;
            tweenColor.eventReceiver = obj;
        }
        else if (parm.strType == "TweenScale")
        {
            TweenScale tweenScale = com as TweenScale;
            tweenScale.eventReceiver = obj;
        }
        else if (parm.strType == "TweenPosition")
        {
            TweenPosition tweenPos = com as TweenPosition;
            tweenPos.eventReceiver = obj;
        }
        else if (parm.strType == "TweenAlpha")
        {
            TweenAlpha tweenAlpha = com as TweenAlpha;
            tweenAlpha.eventReceiver = obj;
        }
        else if (parm.strType == "TweenRotation")
        {
            TweenRotation tweenRota = com as TweenRotation;
            tweenRota.eventReceiver = obj;            
        }
        else if (parm.strType == "UIPlayTween")
        {
            UIPlayTween playTween = com as UIPlayTween;
            if(parm.tweenTarget == strTargetName)
            {
                playTween.tweenTarget = obj;
            }
        }
        else if (parm.strType == "UIButtonOffset")
        {
            UIButtonOffset btn = com as UIButtonOffset;
            btn.tweenTarget = obj.transform;            
        }
        else if (parm.strType == "UIButtonScale")
        {
            UIButtonScale btn = com as UIButtonScale;
            btn.tweenTarget = obj.transform;        
        }
        else if (parm.strType == "UIButtonColor")
        {
            UIButtonColor btn = com as UIButtonColor;
            btn.tweenTarget = obj;

        }
        else if (parm.strType == "UIToggle")
        {
            UIToggle toggle = com as UIToggle;
            if (parm.eventReceiver == strTargetName)
            {
                toggle.eventReceiver = obj;
            }
            if (parm.checkSprite == strTargetName)
            {
                // The check mark falls back to a UILabel when the target has no UISprite.
                toggle.activeSprite = obj.GetComponent<UISprite>();
                if (toggle.activeSprite == null)
                {
                    toggle.activeSprite = obj.GetComponent<UILabel>();
                }
            }
        }
        else if (parm.strType == "UIPopupList")
        {
        }
        else if (parm.strType == "TweenScale")
        {
            TweenScale TScale = com as TweenScale;
            TScale.eventReceiver = obj;
        }
        else if (parm.strType == "UIButtonMessage")
        {
            UIButtonMessage btn = com as UIButtonMessage;
            btn.target = obj;
        }
        else if (parm.strType == "UIStretch")
        {
            UIStretch stretch = com as UIStretch;
            if (parm.widgetContainer == strTargetName)
            {
                stretch.container = obj;
            }
        }
        else if (parm.strType == "UIMessage")
        {
            UIMessage msg = com as UIMessage;
            msg.target = obj;
        }
    }
    
    public void SetAnchor(GameObject[] anchors)
    {
        NGUIPlus.NGUIPlus.SetAnchor(anchors);
    }

    public GameObject GetAnchor(string strName)
    {
        return NGUIPlus.NGUIPlus.GetAnchor( strName);
    }

    public void LoadPrefabFinish()
    {
        // NGUIPlus finishes with the prefab data before DataSync's copy is cleared.
        NGUIPlus.NGUIPlus.LoadPrefabFinish();
        DataSync.ClearPrefabData();
    }

    public bool LoadPrefabsXml(string fileName)
    {
        //加载Prefabs，及对应的小图
        System.Collections.ArrayList tableData = DataSync.GetPrefabData(fileName);

        // Prefab data comes from DataSync by file name; a failed load logs the file and returns
        // false.
        if (!NGUIPlus.NGUIPlus.LoadPrefabsXml(tableData))
        {
            Debug.LogError("Error: " + fileName + ".XML load failed!");
            return false;
        }
        return true;
    }

    private GameObject LoadPrefabsXmlNode(Hashtable val, GameObject objParent)
    {
        return NGUIPlus.NGUIPlus.LoadPrefabsXmlNode(val, objParent);
    }

    private Component CreatePrefabComponent(CtrlDataParam parm, GameObject objParent)
    {
        if (!NGUIXmlDefine.IsNGUIBaseScript(parm.strType))
        {
            return null;
        }

        Component com = null;

        // Prefab controls without a parent go under the fixed "Prefab_Anchor", unlike LoadCtrl's
        // anchor from the XML.
        if (objParent == null)
        {
            objParent = GetAnchor("Prefab_Anchor").gameObject;
        }

        com = NGUITools.AddChild(objParent, parm.strType);
        UIImport.InitCtrl(com, parm);

        return com;
    }

    private GameObject LoadPrefabCtrl(CtrlDataParam parm, ref GameObject objParent, ref Component component)
    {
        // A non-base type gives a null component and a plain child under the given parent.
        component = CreatePrefabComponent(parm, objParent);
        if (component == null)
        {
            return NGUITools.AddChild(objParent);
        }

        return component.transform.gameObject;
    }
}
