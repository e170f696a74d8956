/*
 * Loads XML configuration for data, prefabs, scenes and windows, running the parsing on Loom
 * worker threads. Any work that touches Unity objects is handed back to the main thread through
 * Loom.QueueOnMainThread. SyncUnityData loads the prefab files and the delayed-window index, then
 * queues NGUIResourceMgr's completion callback, while Sync builds DataMgr off the main thread.
 * Prefab data lives in a static dictionary. Scene and window data live in instance dictionaries on
 * the single s_Instance, and LoadDelayUI later turns that window data into NGUI objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Diagnostics;
using System.IO;

namespace MySync
{
	public class DataSync
	{
		/// <summary>
		/// The constructor is private, so s_Instance is the only object and holds the instance
		/// dictionaries.
		/// </summary>
		DataSync()
		{
		}

		static DataSync s_Instance = new DataSync();
		static string PathUIPrefab = "/StreamingAssets/xml/prefab/";
		/// <summary>
		/// Keyed by the prefab file name without folder or extension, and filled from the worker
		/// thread in LoadPrefabsXml.
		/// </summary>
		static Dictionary<string, ArrayList> mPrefabData = new Dictionary<string, ArrayList>();

		/// <summary>
		/// 异步加载UXML资源.
		/// 1.加载Prefabs.
		/// 2.加载动态窗口配置.
		/// </summary>
		static public void SyncUnityData()
		{
                /// 先必须初始化
                NGUILoader.Instance();

				// Load prefab config
				Loom.RunAsync(() =>
				{
                    DateTime startTime = DateTime.Now;
					// Prefabs load before the delayed-window index, and the completion callback is
					// queued only after both have returned.
					LoadPrefabsXml();
					LoadDelayUIXmlData();
					Loom.QueueOnMainThread(NGUIResourceMgr.Instance().OnUIXmlLoaded);
                    UnityEngine.Debug.Log("SyncUnityData: " + (DateTime.Now - startTime)); });
		}

		static public void Sync()
		{
			Loom.RunAsync(() =>
            {
                try
                {
                    // If the constructor throws, s_Instance is never assigned, so the error is
                    // logged and a later DataMgr.Instance() call tries the whole load again.
                    DataMgr.Instance();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError("Sync Failed:" + e.Message);
                }
            });
		}

		Dictionary<string, ArrayList>	mMapSceneXmlData	= new Dictionary<string, ArrayList>();

		/// <summary>
		/// Reads the "scene" index and loads each listed File whole, storing its root node list
		/// under that file name.
		/// </summary>
		static void LoadSceneXmlData()
		{
			string filedir = "/StreamingAssets/xml/data/";
			ArrayList root = XMLHandler.LoadPersistentXmL (filedir + "scene");
			
			if (root.Count <= 0)
				return;
			
			foreach (Hashtable node in root)
			{
				if (node[XMLHandler.NODE_NAME] as string != "AllScene")
					continue;
				
				if (!node.ContainsKey(XMLHandler.NODES))
					continue;
				
				ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;
				
				foreach (Hashtable item in arrNodes)
				{
					string filename = (string)item["File"];
					s_Instance.mMapSceneXmlData [filename] = XMLHandler.LoadPersistentXmL (filedir + filename);
				}
			}
		}

		static public ArrayList GetSceneXmlData(string strScene)
		{
			// Returns null for a scene that has no loaded XML.
			if (!s_Instance.mMapSceneXmlData.ContainsKey (strScene))
				return null;
			
			return s_Instance.mMapSceneXmlData [strScene];
		}

		Dictionary<string, ArrayList>	mMapUIXmlData		= new Dictionary<string, ArrayList>();

		/// <summary>
		/// Reads the ui/delay index and stores each listed window file's root nodes under the file
		/// name, which LoadDelayUI treats as the window name.
		/// </summary>
		static void LoadDelayUIXmlData()
		{
			string filedir = "/StreamingAssets/xml/ui/";
			ArrayList root = XMLHandler.LoadPersistentXmL (filedir + "delay");

			if (root.Count <= 0)
				return;
			
			foreach (Hashtable node in root)
			{
				if (node[XMLHandler.NODE_NAME] as string != "AllWnd")
					continue;
				
				if (!node.ContainsKey(XMLHandler.NODES))
					continue;
				
				ArrayList arrNodes = node[XMLHandler.NODES] as ArrayList;
				
				foreach (Hashtable item in arrNodes)
				{
					string filename = (string)item["File"];
					s_Instance.mMapUIXmlData [filename] = XMLHandler.LoadPersistentXmL (filedir + filename);
				}
			}
		}

        static public void UnZipFile(string strFilePath)
        {
            // Runs on Loom's unzip worker, and the archive is deleted only after UnZipFile
            // returns.
            Loom.RunUnZipAsync(() =>
            {
                GameProcedure.m_ProUpdate.UnZipFile(strFilePath);
                File.Delete(strFilePath);
                UnityEngine.Debug.LogWarning("UnzipFile: " + strFilePath);

            });
        }

		static public bool LoadDelayUI(string uiName)
		{
			// With no XML config, the window comes from an "atlas" resource of the same name. It
			// is instantiated, renamed to uiName, and every transform in it is registered with
			// XmlToNGUI.
			if (!s_Instance.mMapUIXmlData.ContainsKey (uiName)) {
				GameObject go = WWWLoader.Instance ().GetResource<GameObject> ("atlas", uiName);
				if(!go)
					return false;
				
				GameObject root = GameObject.Instantiate (go) as GameObject;
				root.name = uiName;
				RecordUI (root.transform);

				return true;
			}

			ArrayList uiDatas = s_Instance.mMapUIXmlData [uiName];

			try
			{
				// Each top-level node is built first, and SetRelation runs once all nodes exist.
				// Any exception makes the method return false.
				for (int index=0; index<uiDatas.Count; index++)
				{
					XmlToNGUI.Instance().LoadNode(uiDatas[index] as Hashtable, null);
				}
				
				// 做关系
				XmlToNGUI.Instance().SetRelation();
			}
			catch (System.Exception)
			{
				UnityEngine.Debug.LogError("Error: " + uiName + ".XML load failed!");
				return false;
			}
			
			return true;
		}

		static public void RecordUI(Transform obj)
		{
			// Registers depth-first, each object before its children.
			XmlToNGUI.Instance().AddCtrl (obj.gameObject);
			
			for (int i=0; i<obj.childCount; ++i)
			{
				RecordUI(obj.GetChild(i));
			}
		}

		static public void LoadPrefabsXml()
		{
			string xmlPath = BattleDll.BattleSpace.EnvPath + "/" + PathUIPrefab;
			string[] files = NGUITools.GetFileList(xmlPath);

			for (int fileIndex = 0; fileIndex < files.Length; ++fileIndex)
			{
				// Backslashes are normalised so the name can be cut out. For example,
				// "C:\p\Button.xml" becomes "C:/p/Button.xml", and the text between the last '/'
				// and the last '.' gives "Button".
				string file = files[fileIndex].Replace("\\", "/");
				
				if (!NGUITools.IsXmlFile(file))
					continue;
				int pos = file.LastIndexOf("/");
				if (pos == -1)
					continue;
				// lastpos must find '.'
				int lastpos = file.LastIndexOf(".");
				if (lastpos == -1)
					continue;
				LoadPrefabsXml(file.Substring(pos + 1, lastpos - pos - 1));
			}

			Loom.QueueOnMainThread(() => {
				// Queued after every per-file call, so the anchor is hidden only after all prefab
				// files have been handed to the main thread.
				GameObject anchor = XmlToNGUI.Instance().GetAnchor("Prefab_Anchor").gameObject;
				XmlToNGUI.Instance().LoadPrefabFinish();
				anchor.SetActive(false);
			});
		}

		static public ArrayList GetPrefabData(string fileName)
		{
			// Throws KeyNotFoundException for a name that was not loaded, including one cleared by
			// ClearPrefabData.
			return mPrefabData [fileName];
		}

		static public void ClearPrefabData()
		{
			mPrefabData.Clear ();
		}

		static void LoadPrefabsXml(string fileName)
		{
			ArrayList root = XMLHandler.LoadPersistentXmL (PathUIPrefab + fileName);
			
			// Files with no root nodes are neither stored nor passed to XmlToNGUI.
			if (root.Count <= 0)
				return;

			// The data is stored before the main-thread call is queued.
			mPrefabData [fileName] = root;
			Loom.QueueOnMainThread (() => {
				XmlToNGUI.Instance().LoadPrefabsXml(fileName);
			});
		}

		static public void SaveGameConfig()
		{
			/// 子线程无法写文件到硬盘
			Loom.QueueOnMainThread (() => {
				CGameConfig.Instance().SaveData();
			});
		}
	}
}
