/*
 * Loads UI layouts from XML through XmlToNGUI. The lazily created singleton collects objects
 * tagged "UIAnchor" when first built, and LoadUI picks the login or main directory and file. After
 * loading, LuaSystem is told loading has ended, and for the main UI only, UIFunction.Init runs.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class NGUILoader
{
    private static NGUILoader s_Instance = null;

    public GameObject[] mAnchors = new GameObject[0];
    private NGUILoader()
    {
        // Anchors are gathered once here; objects tagged later need another InitAnchor call.
        InitAnchor();
    }
    private string mFileName = "AllWnd";
    private string mMainInitName = "InitWnd";
    public static string filePath = "/StreamingAssets/xml/ui/";

   
    public static string fileLoginDir = "/StreamingAssets/xml/ui/login/";
    public void InitAnchor()
    {
        mAnchors = GameObject.FindGameObjectsWithTag("UIAnchor");
        XmlToNGUI.Instance().SetAnchor(mAnchors);
    }
    // 获取锚点
    public GameObject GetAnchor(string name)
    {
        return XmlToNGUI.Instance().GetAnchor(name);
    }
    // 加载UI
    public void LoadUI(bool bLogin)
    {
        LoadUI(bLogin, false);
    }

    public static NGUILoader Instance()
    {
        if (s_Instance == null)
        {
            s_Instance = new NGUILoader();
        }

        return s_Instance;
    }

    private void LoadUI(bool bLogin, bool bEditer)
    {
        if (bEditer)
        {
            XmlToNGUI.Instance().LoadAllByEditor(bLogin ? fileLoginDir : filePath, mFileName);
        }
        else
        {
            // Login loads "AllWnd" from the login directory; otherwise "InitWnd" is loaded from
            // the main directory. The editor branch skips OnLoadFinish.
            XmlToNGUI.Instance().LoadAll(bLogin ? fileLoginDir : filePath, bLogin ? mFileName : mMainInitName);
            OnLoadFinish(bLogin);
        }
    }

    // 加载完成
    private void OnLoadFinish(bool bLogin)
    {
        try
        {
            LuaSystem.Instance().OnLoadFinish(bLogin);

            if (bLogin)
            {

            }
            else
            {
                UIFunction.Init();
            }
        }
        catch (Exception e)
        {
            // Errors are logged and handed to ErrorHandle, not rethrown.
            Debug.LogError("LoadUI failed: " + e.Message);
            ErrorHandle.Instance().HandleException(e);
        }
    }
}
