/*
 * Static helpers that Lua and C# UI code use to find NGUI controls by name through
 * NGUIResourceMgr, get a typed component from them, and set labels, sprites and textures. Each
 * named lookup goes through GetCtrl first, which logs an error on a miss, then through
 * GetComponent, which logs a warning when the component is absent; callers should null-check the
 * result either way. The texture setters either apply an already-loaded asset at once or start a
 * load, run the Lua StartWait(), reset the keep-alive time and queue a DELAY_COMMAND for
 * NGUIResourceMgr to finish later. The remaining members forward straight to Unity, NGUITools,
 * WWWLoader, XmlToNGUI or LuaSystem.
 */
using UnityEngine;


public class MyGui
{
    /// <summary>
    /// Same lookup as GetCtrl but logs nothing on a miss, for callers that expect the control may
    /// be absent.
    /// </summary>
    public static GameObject GetCtrlEx(string name)
    {
        return NGUIResourceMgr.GetCtrl(name);
    }

    /// <summary>
    /// Unity's bool conversion treats a destroyed GameObject as false too, so such a control is
    /// logged as a failure just like an unknown name.
    /// </summary>
    public static GameObject GetCtrl(string name)
    {
        GameObject obj = NGUIResourceMgr.GetCtrl(name);
        if (!obj)
        {
            Debug.LogError("GetCtrl Failed!! Name:" + name);
        }

        return obj;
    }
    public static void AddCtrl(GameObject obj)
    {
        NGUIResourceMgr.AddCtrl(obj);
    }
	/// <summary>
	/// A missing control returns null after GetCtrl's error log. A control without a UILabel logs a
	/// warning and returns the failed GetComponent result, which tests as null.
	/// </summary>
	public static UILabel GetLabel(string name)
	{
		GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }
		UILabel lab = obj.GetComponent<UILabel>();
		if (!lab)
		{
			Debug.LogWarning("GetLabel Failed!! Name:" + name);
		}
		
		return lab;
	}

    /// <summary>
    /// Same pattern for UIWidget. In NGUI, labels, sprites and textures derive from UIWidget, so
    /// any of those controls will match here.
    /// </summary>
    public static UIWidget GetWidget(string name)
    {
        GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (!widget)
        {
            Debug.LogWarning("GetWidget Failed!! Name:" + name);
        }

        return widget;
    }
	/// <summary>
	/// Same lookup pattern as GetLabel, for UISprite.
	/// </summary>
	public static UISprite GetSprite(string name)
	{
		GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }
        UISprite sp = obj.GetComponent<UISprite>();
		if (!sp)
		{
			Debug.LogWarning("GetSprite Failed!! Name:" + name);
		}
		
		return sp;
	}
    /// <summary>
    /// The sprite's object is activated before any atlas work, so it ends up visible even when the
    /// atlas name is empty or the swap throws.
    /// </summary>
    public static UISprite SetSprite(UISprite sprite, string atlas, string spriteName)
    {
        if (!sprite)
        {
            return null;
        }
        sprite.gameObject.SetActive(true);

        // An exception from the atlas lookup or the sprite swap is logged with the object, atlas
        // and sprite names and passed to ErrorHandle. The method then falls through and returns
        // the original sprite instead of rethrowing.
        try
        {
            if (string.IsNullOrEmpty(atlas))
                return sprite;

            return NGUITools.SetSprite(sprite, NGUIResourceMgr.GetAtlas(atlas), spriteName);
        }
        catch (System.Exception e)
        {
            string str = e.Message + "objectname:" + sprite.gameObject.name 
                + "atlas:" + atlas + "spritename:" + spriteName;
            Debug.LogError(str);
            ErrorHandle.Instance().HandleException(str);
        }

        return sprite;
    }

    /// <summary>
    /// Forwards the bundle and resource names to WWWLoader.UnloadRes.
    /// </summary>
    public static void UnLoadTexture(string strBundle, string strResourceName)
    {
        WWWLoader.Instance().UnloadRes(strBundle, strResourceName);
    }

    /// <summary>
    /// Generic form of the typed getters. Because T is constrained to Component, default(T) is
    /// null.
    /// </summary>
    public static T GetCtrl<T>(string name) where T : Component
    {
        GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return default(T);
        }

		T comp = obj.GetComponent<T>();
		if (!comp)
		{
			Debug.LogWarning("GetCtrl Failed!!Type:" + typeof(T).ToString() + " Name:" + name);
		}
		
		return comp;
	}
    public static UITexture GetTexture(string name)
    {
        return GetCtrl<UITexture>(name);
    }
    
    /// <summary>
    /// Adds a UITexture to obj if it lacks one, then applies the named texture at once if WWWLoader
    /// already has it; otherwise it starts a local load and defers the work.
    /// </summary>
    public static UITexture SetTextureFromLocal(GameObject obj, string strResourceName, int nWidth, int nHeight)
    {
        if (!obj)
        {
            return null;
        }
        UITexture tex = obj.GetComponent<UITexture>();
        if (tex == null)
            tex = obj.AddComponent<UITexture>();

        // An empty or null name clears the shown texture and loads nothing.
        if (string.IsNullOrEmpty(strResourceName))
        {
            tex.mainTexture = null;
            return tex;
        }
        // Deferred path: the queued command carries the asset name twice, the requested size and
        // the target object, and is keyed "SetTextureFromLocal" to match the load request made
        // just above.
        if (!WWWLoader.Instance().IsHaveAsset(strResourceName))
        {
            WWWLoader.Instance().LoadLocalResource(strResourceName, "SetTextureFromLocal");
            // The Lua StartWait() runs while the load is pending, and the main procedure's
            // keep-alive time is reset at the same moment.
            LuaSystem.Instance().RunScript("StartWait()");
            GameProcedure.m_ProMain.ResetKeepAliveTime();
            //加一回调
            DELAY_COMMAND cmd = new DELAY_COMMAND();
            cmd.strCommand = "SetTextureFromLocal";
            cmd.strAssetName = strResourceName;
            cmd.strResName = strResourceName;
            // Width and height are stored on the command as strings, not ints.
            cmd.AddString("width", nWidth.ToString());
            cmd.AddString("height", nHeight.ToString());
            cmd.AddGameObject("object", obj);
            NGUIResourceMgr.Instance().AddCommand(cmd);
        }
        else
        {
            tex.mainTexture = WWWLoader.Instance().GetResource<Texture>(strResourceName, strResourceName);
            // A width of 0 means use the texture's own size: a 256x128 texture gives a 256x128
            // widget. Any other width applies nWidth and nHeight together.
            if (nWidth == 0)
            {
                tex.width = tex.mainTexture.width;
                tex.height = tex.mainTexture.height;
            }
            else
            {
                tex.width = nWidth;
                tex.height = nHeight;
            }
        }
        return tex;
    }
    /// <summary>
    /// Works like SetTextureFromLocal, but when the asset is missing it calls DownLoadResource
    /// instead of a local load, queues under "SetTexture", and carries a Lua string for after the
    /// texture is set.
    /// </summary>
    public static UITexture SetTextureCallBack(GameObject obj, string strResourceName,string strLua, int nWidth, int nHeight)
    {
        if (!obj)
        {
            return null;
        }
        UITexture tex = obj.GetComponent<UITexture>();
        if (tex == null)
            tex = obj.AddComponent<UITexture>();

        if (string.IsNullOrEmpty(strResourceName))
        {
            tex.mainTexture = null;
            return tex;
        }
        if (!WWWLoader.Instance().IsHaveAsset(strResourceName))
        {
            WWWLoader.Instance().DownLoadResource(strResourceName, "SetTexture");
            LuaSystem.Instance().RunScript("StartWait()");
            GameProcedure.m_ProMain.ResetKeepAliveTime();        
            //加一回调
            DELAY_COMMAND cmd = new DELAY_COMMAND();
            cmd.strCommand = "SetTexture";
            cmd.strAssetName = strResourceName;
            cmd.strResName = strResourceName;
            // In the deferred path the Lua callback is stored on the command. In the immediate
            // path below it runs right after sizing.
            cmd.strLua = strLua;
            cmd.AddString("width", nWidth.ToString());
            cmd.AddString("height", nHeight.ToString());
            cmd.AddGameObject("object", obj);
            NGUIResourceMgr.Instance().AddCommand(cmd);
        }
        else
        {
            tex.mainTexture = WWWLoader.Instance().GetResource<Texture>(strResourceName, strResourceName);
            if (nWidth == 0)
            {
                tex.width = tex.mainTexture.width;
                tex.height = tex.mainTexture.height;
            }
            else
            {
                tex.width = nWidth;
                tex.height = nHeight;
            }

            // A null or empty callback is skipped.
            if (!string.IsNullOrEmpty(strLua))
            {
                LuaSystem.Instance().RunScript(strLua);
            }
        }
        return tex;
    }

    /// <summary>
    /// Unlike the two setters above, the loaded check uses the bundle name, and the texture is then
    /// read from inside that bundle by strResourceName.
    /// </summary>
    public static UITexture SetTexture(GameObject obj, string strBundle,string strResourceName, int nWidth, int nHeight)
    {
        if (!obj)
        {
            return null;
        }
        UITexture tex = obj.GetComponent<UITexture>();
        if (tex == null)
            tex = obj.AddComponent<UITexture>();

        if (string.IsNullOrEmpty(strResourceName))
        {
            tex.mainTexture = null;
            return tex;
        }
        // When strBundle is not loaded, the texture is first looked up in the "effect" bundle.
        // Only if that gives nothing does the method download strBundle and queue a deferred
        // command.
        if (!WWWLoader.Instance().IsHaveAsset(strBundle))
        {
            tex.mainTexture = WWWLoader.Instance().GetResource<Texture>("effect",strResourceName);
            // Sizing runs only when the "effect" lookup found a texture; a null result falls
            // through to the download.
            if (tex.mainTexture != null)
            {
                if (nWidth == 0)
                {
                    tex.width = tex.mainTexture.width;
                    tex.height = tex.mainTexture.height;
                }
                else
                {
                    tex.width = nWidth;
                    tex.height = nHeight;
                }
                return tex;
            }
            WWWLoader.Instance().DownLoadResource(strBundle, "SetTexture");
            LuaSystem.Instance().RunScript("StartWait()");
            GameProcedure.m_ProMain.ResetKeepAliveTime();
            //加一回调
            DELAY_COMMAND cmd = new DELAY_COMMAND();
            cmd.strCommand = "SetTexture";
            // Here the command's asset name is the bundle and its resource name is the texture,
            // while the two setters above put the same name in both fields.
            cmd.strAssetName = strBundle;
            cmd.strResName = strResourceName;
            cmd.AddString("width", nWidth.ToString());
            cmd.AddString("height", nHeight.ToString());
            cmd.AddGameObject("object", obj);
            NGUIResourceMgr.Instance().AddCommand(cmd);
        }
        else
        {
            tex.mainTexture = WWWLoader.Instance().GetResource<Texture>(strBundle,strResourceName);
            if (nWidth == 0)
            {
                tex.width = tex.mainTexture.width;
                tex.height = tex.mainTexture.height;
            }
            else
            {
                tex.width = nWidth;
                tex.height = nHeight;
            }
        }
        return tex;
    }
    /// <summary>
    /// Same lookup pattern, for UIGrid.
    /// </summary>
    public static UIGrid GetGrid(string name)
    {
        GameObject obj = GetCtrl(name);

        if (!obj)
        {
            return null;
        }

        UIGrid grid = obj.GetComponent<UIGrid>();
        if (!grid)
        {
            Debug.LogWarning("GetGrid Failed!! Name:" + name);
        }
        return grid;
    }
    /// <summary>
    /// Same lookup pattern, for UITable.
    /// </summary>
    public static UITable GetTabel(string name)
    {
        GameObject obj = GetCtrl(name);

        if (!obj)
        {
            return null;
        }

        UITable table = obj.GetComponent<UITable>();
        if (!table)
        {
            Debug.LogWarning("GetTabel Failed!! Name:" + name);
        }

        return table;
    }
    /// <summary>
    /// Takes the GameObject directly and does no name lookup. It uses NGUITools.SetActive rather
    /// than GameObject.SetActive.
    /// </summary>
    public static void Show(GameObject obj, bool state)
    {
        NGUITools.SetActive(obj, state);
    }
    /// <summary>
    /// An unknown name returns without change after GetCtrl has logged the error.
    /// </summary>
    public static void ShowCtrl(string objname, bool state)
    {
        GameObject obj = GetCtrl(objname);

        if (!obj)
        {
            return;
        }
        NGUITools.SetActive(obj, state);
    }
	/// <summary>
	/// Sets UIButton.isEnabled. A missing control or button is a no-op after the getters have
	/// logged it.
	/// </summary>
	public static void EnableBtn(string objname, bool bEnable) {
		UIButton btn = GetButton( objname );
		
		if ( !btn ) {
			return;
		}

		btn.isEnabled = bEnable;
	}
    /// <summary>
    /// Works on a GameObject already in hand. Unlike the getters, a missing UILabel is logged as an
    /// error and the text is left as it was.
    /// </summary>
    public static void SetLabel(GameObject obj, string text)
	{
        if (!obj)
        {
            return;
        }
        UILabel lab = obj.GetComponent<UILabel>();
        if (!lab)
        {
            Debug.LogError("SetLabel Failed!! Name:" + obj.name);
            return;
        }

        lab.text = text;
	}

	/// <summary>
	/// Same lookup pattern, for UIButton.
	/// </summary>
	public static UIButton GetButton(string name) 
	{
		GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }
		
		UIButton btn = obj.GetComponent<UIButton>();
		if (!btn) 
		{
			Debug.LogWarning("GetLabel Failed!! Name:" + name);
		}
		
		return btn;
	}
    //获得滑动轴
    public static UISlider GetSlider(string name)
    {
        // Same lookup pattern, for UISlider.
        GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }

        UISlider sli = obj.GetComponent<UISlider>();
        if (!sli)
        {
            Debug.LogWarning("GetSlider Failed!! Name:" + name);
        }

        return sli;
    }
    /// <summary>
    /// Same lookup pattern, for UIToggle.
    /// </summary>
    public static UIToggle GetCheck(string name)
    {
        GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }

        UIToggle toggle = obj.GetComponent<UIToggle>();
        if (!toggle)
        {
            Debug.LogWarning("GetCheck Failed!! Name:" + name);
        }

        return toggle;
    }
    /// <summary>
    /// Same lookup pattern, for UIPanel.
    /// </summary>
    public static UIPanel GetPanel(string name)
    {
        GameObject obj = GetCtrl(name);
        if (!obj)
        {
            return null;
        }

        UIPanel pan = obj.GetComponent<UIPanel>();
        if (!pan)
        {
            Debug.LogWarning("GetPanel Failed!! Name:" + name);
        }

        return pan;
    }

    /// <summary>
    /// Forwards the Lua source to LuaSystem.RunScript so UI code can call it through this class.
    /// </summary>
    public static void RunScript(string script)
    {
        LuaSystem.Instance().RunScript(script);
    }

	/// <summary>
	/// Reuses an existing UIMessage or adds one, then sets only its Lua function. The trigger keeps
	/// its current value, unlike the three-argument overload.
	/// </summary>
	public static void RegScript(GameObject obj, string luaFunction) 
	{
        if (!obj)
        {
            return;
        }
		UIMessage msg = obj.GetComponent<UIMessage>();
        if (msg == null)
        {
            msg = obj.AddComponent<UIMessage>();
        }
		msg.functionLua = luaFunction;
	}
    /// <summary>
    /// Null or empty names return before the lookup, so GetCtrl logs no error for them.
    /// </summary>
    public static void RefreshByName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        Refresh(GetCtrl(name));
    }
    /// <summary>
    /// Calls Refresh on each UIPanel on obj and its children. GetComponentsInChildren without
    /// includeInactive skips inactive children.
    /// </summary>
    public static void Refresh(GameObject obj)
    {
        if (!obj)
        {
            return;
        }

        UIPanel[] panels = obj.GetComponentsInChildren<UIPanel>();
        if (panels == null || panels.Length <= 0)
        {
            return;
        }

        for (int i = 0; i < panels.Length; i ++ )
        {
            panels[i].Refresh();
        }
    }

    /// <summary>
    /// Casting the int to UIMessage.Trigger does no range check in C#, so a number with no matching
    /// enum member is stored as is.
    /// </summary>
    public static void RegScript(GameObject obj, string luaFunction, int trigger)
    {
        if (!obj)
        {
            return;
        }
        UIMessage msg = obj.GetComponent<UIMessage>();
        if (msg == null)
        {
            msg = obj.AddComponent<UIMessage>();
        }
        msg.functionLua = luaFunction;
        msg.trigger = (UIMessage.Trigger)trigger;
    }
    /// <summary>
    /// Sets the C# handler name rather than the Lua one. The trigger defaults to the OnClick value,
    /// and any Lua function already on the same UIMessage is left in place.
    /// </summary>
    public static void RegCSharp(GameObject obj, string csharpFunction, int trigger = (int)UIMessage.Trigger.OnClick)
    {
        if (!obj)
        {
            return;
        }
        UIMessage msg = obj.GetComponent<UIMessage>();
        if (msg == null)
        {
            msg = obj.AddComponent<UIMessage>();
        }
        msg.functionCSharp = csharpFunction;
        msg.trigger = (UIMessage.Trigger)trigger;
    } 
	/// <summary>
	/// Projects through UICamera.currentCamera, not Camera.main. The result is in pixels, with z as
	/// the world distance from that camera; a null obj gives Vector3.zero.
	/// </summary>
	public static Vector3 WorldToScreenPoint(GameObject obj) 
	{
        if (!obj)
        {
            return Vector3.zero;
        }
		return UICamera.currentCamera.WorldToScreenPoint(obj.transform.position);	
	}
	
	public static Camera GetCurUICamera() 
	{
		return UICamera.currentCamera;
	}
	
	/// <summary>
	/// Searches obj and its parents for a UIRoot, and returns 0 when none is found.
	/// </summary>
	public static float GetPixelSizeAdjustment(GameObject obj)
	{
		UIRoot curRoot = NGUITools.FindInParents<UIRoot>(obj);
		if( !curRoot )
		{
			return 0;
		}
		
		return curRoot.pixelSizeAdjustment;
	}

    /// <summary>
    /// Object.Destroy removes the target at the end of the current frame; DestroyImmediate below
    /// removes it at once.
    /// </summary>
    public static void Destroy(Component obj)
    {
        Object.Destroy(obj);
    }
	
	public static void DestroyGameObject(GameObject obj) 
	{   
        Object.Destroy(obj);
	}
    /// <summary>
    /// t is the delay in seconds before the object is destroyed.
    /// </summary>
    public static void DestroyGameObjectByTime(GameObject obj, float t)
    {
        Object.Destroy(obj, t);
    }
	public static void DestroyImmediate(GameObject obj)
	{		
		Object.DestroyImmediate(obj);	
	}

	/// <summary>
	/// Forwards the name to NGUIResourceMgr.GetPrefab.
	/// </summary>
	public static GameObject GetPrefab(string strName)
	{
		return NGUIResourceMgr.GetPrefab(strName);	
	}
	
    /// <summary>
    /// Finds the child of ObjParent by name through NGUITools.FindChild. A missing child is logged
    /// as an error and gives null; a child without a UILabel is only a warning.
    /// </summary>
    public static UILabel FindChildLabel(GameObject ObjParent, string strChildName)
    {
        //依据父对象去查找孩子
        Transform objchild = NGUITools.FindChild(ObjParent, strChildName);
        if (objchild == null)
        {
            Debug.LogError("SetLabel Failed!! Name:" + strChildName);
            return null;
        }
        UILabel lab = objchild.GetComponent<UILabel>();
        if (!lab)
        {
            Debug.LogWarning("GetLabel Failed!! Name:" + strChildName);         
        }

        return lab;
    }
    //获得滑动轴
    public static UISlider FindChildSlider(GameObject ObjParent, string strChildName)
    {
        // Same pattern as FindChildLabel, for UISlider.
        Transform obj = NGUITools.FindChild(ObjParent, strChildName);
        if (obj == null)
        {
            Debug.LogError("UISlider Failed!! Name:" + strChildName);
            return null;
        }

        UISlider sli = obj.gameObject.GetComponent<UISlider>();
        if (!sli)
        {
            Debug.LogWarning("UISlider Failed!! Name:" + strChildName);
        }

        return sli;
    }
    /// <summary>
    /// Same pattern as FindChildLabel, for UISprite.
    /// </summary>
    public static UISprite FindChildSprite(GameObject ObjParent, string strChildName)
    {
        Transform objchild = NGUITools.FindChild(ObjParent, strChildName);
        if (objchild == null)
        {
            Debug.LogError("SetLabel Failed!! Name:" + strChildName);
            return null;
        }
        UISprite sp = objchild.gameObject.GetComponent<UISprite>();
        if (!sp)
        {
            Debug.LogWarning("GetUISprite Failed!! Name:" + strChildName);
        }

        return sp;
    }
    /// <summary>
    /// Times LoadDelayUI with realtimeSinceStartup, which keeps counting when Time.timeScale is 0.
    /// Loads over 0.1 seconds are logged: a 0.25-second load logs the file name followed directly
    /// by 0.25, with no separator.
    /// </summary>
    public static bool LoadUIFile(string strFileName) 
    {
        float now = Time.realtimeSinceStartup;
        bool rs = MySync.DataSync.LoadDelayUI(strFileName);
        float used = Time.realtimeSinceStartup - now;
        if (used > 0.1f)
        {
            Debug.Log("strFileName:"+strFileName+used.ToString());
        }
        return rs;
    }
    /// <summary>
    /// Null or empty atlas names are ignored and never reach NGUIResourceMgr.
    /// </summary>
    public static void ClearAtlasRes(string atlas)
    {
        if (string.IsNullOrEmpty(atlas))
        {
            return;
        }

        NGUIResourceMgr.Instance().ClearAtlasRes(atlas);
    }

    /// <summary>
    /// Forwards the anchor name to XmlToNGUI.GetAnchor.
    /// </summary>
    public static GameObject GetAnchor(string anchor)
    {
        return XmlToNGUI.Instance().GetAnchor(anchor);
    }

    /// <summary>
    /// Always reads from the bundle named "atlas", whatever strName is.
    /// </summary>
    public static GameObject GetResource(string strName)
    {
        return WWWLoader.Instance().GetResource<GameObject>("atlas", strName);
    }
}
