/*
 * Tracks scene loading and a 50 by 50 occupancy grid through a lazily created singleton.
 * EnterScene stores the scene id, clears the loaded flag, sets progress to 10 and either handles
 * an already loaded scene at once or starts an asynchronous level load. Run, called every frame,
 * advances the progress bar while loading, calls OnAfterLoad once when loading ends, and
 * afterwards instantiates one queued scene object per frame. OnAfterLoad marks the scene as really
 * entered and sends the client-ready message when SetClientReady(true) has also been called. The
 * grid methods mark, clear and test square blocks of cells, and FindSuitablePos uses them to find
 * a free block.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

using MySync;
using msg;

public class WorldManager
{
    /// <summary>
    /// Side length of the square occupancy grid; cells are indexed [x, y].
    /// </summary>
    private const int MAX_GRID = 50;
    private const int GRID_POS_START = 0;
	public static WorldManager s_Instance = null;                               //单实例

    public static String PREFAB_PATH = "Prefabs/scene/";
	
	private List<SceneDataParam> mVecObjects = new List<SceneDataParam>();        //场景物体信息

    ////////////////////////////////////////
    // grid map
    private byte[,] mMapGrid = new byte[MAX_GRID, MAX_GRID];
    
    /// 地图尺寸
    public const int XBOUND = 40;
    public const int ZBOUND = 30;
    
    /// <summary>
    /// Centre of the first window that FindSuitablePos searches.
    /// </summary>
    private Vector2 mVecOrginGrid = new Vector2(20, 20);
    //当前场景地图psd文件原点

	private bool m_bIsClientReady = false;
	/// <summary>
	/// 设置是否发送c2s_clientready消息
	/// </summary>
	/// <param name="bVal">If set to <c>true</c> b value.</param>
	public void SetClientReady(bool bVal)
	{
		m_bIsClientReady = bVal;
	}

	private  bool m_bRelLoadMap = false;
	/// <summary>
	/// 主角是否真正进入场景
	/// </summary>
	/// <param name="bVal">If set to <c>true</c> b value.</param>
	public void SetRelLoadMap(bool bVal)
	{
		m_bRelLoadMap = bVal;
	}

    ////////////////////////////////////////
    //
    private int m_nCurSceneID;
	public void SetNextLoadFinishPos(Vector3 vPos)
	{
	}
	public int GetCurSceneID()
	{
		return m_nCurSceneID;
	}
    public static WorldManager Instance()
    {
        // 单实例
        if (s_Instance == null)
        {
            s_Instance = new WorldManager();
        }
		return s_Instance;
    }
	/// <summary>
	/// Shared across calls; null until a scene load starts, and left in place after it finishes.
	/// </summary>
	public static AsyncOperation s_async = null;
	
	/// <summary>
	/// 每帧调用
	/// </summary>
	public void Run()
	{	
		// 加载模型
		if (s_async == null)
		{
			return;
		}
		
		// Load finished but not yet handled: OnAfterLoad runs once, because it sets the flag this
		// test reads.
		if (s_async.isDone && !m_bRelLoadMap)
		{
			// 场景加载完成
			OnAfterLoad();
		}
		else if (!s_async.isDone)
		{
			// From 10 the bar climbs 12, 14 and so on up to 98, and stays there until OnAfterLoad
			// sets 100.
			if (GameProcedure.Instance().Progress < 98)
			{
				GameProcedure.Instance().Progress += 2;
			}
		}
		else
		{
			if (mVecObjects.Count > 0)
			{
				// After loading, one queued object is taken per frame; only "Prefab" entries
				// create anything, loaded from Resources under PREFAB_PATH and placed in
				// terrain-local space.
				SceneDataParam param = mVecObjects[0];
                mVecObjects.RemoveAt(0);
                            
				try
				{
	                if (param.strType == "GameObject")
	                {                    
	                }
	                else
	                if (param.strType == "Prefab")
	                {
						GameObject ObjInstance = (GameObject)GameObject.Instantiate(Resources.Load(PREFAB_PATH + param.strName));
						ObjInstance.name = param.strName;
						ObjInstance.transform.parent = GameCamera.Instance().ObjTerrain.transform;
						ObjInstance.transform.localPosition = param.pos;
						ObjInstance.transform.localRotation = param.rotate;
						ObjInstance.transform.localScale = param.scale;
	                }
				}
				catch (System.Exception e)
                {
					// The item was already removed, so a failing one is logged and not retried.
					Debug.LogError("CreateBuildingFailed:" + param.strName + "error:" + e.Message);                    
				}
				
				// 每帧加载一个
				
			}		
		}
	}
	
	public void SendClientReady()
	{
		// Needs both the client-ready request and an entered scene; the request flag is then
		// cleared, so one SetClientReady(true) sends at most one message.
		if (m_bIsClientReady && m_bRelLoadMap)
		{
			CMsgLoginHttp sLoginMsg = new CMsgLoginHttp();
			sLoginMsg.CreateAction(LOGINCMD.LOGINCMD_CLIENTREADY);
		
			m_bIsClientReady = false;
		}
	}
    ////////////////////////////////////////
    // 地图数据管理相关操作接口
	
	public void OnBeforeLoad()
	{
		SetRelLoadMap(false);
	}
	
	public void ResetMainPos()
	{
	}
	
	public void OnAfterLoad()
	{	

		NGUIResourceMgr.Instance().LoadInMain();
		// The scene flag is set before SendClientReady, which checks it.
		SetRelLoadMap(true);
		GameProcedure.Instance().Progress = 100;
		SendClientReady();
		ResetMainPos();
        GameProcedure.ProcessLogicEvent(LOGIC_EVENT.LOGIC_EVENT_ON_SCENELOADFINISHED, m_nCurSceneID, 0);   

        try
        {
            mVecObjects.Clear();
            // Scene data is looked up by the loaded level's name; an exception here is only
            // logged, after the earlier steps have already run.
            ArrayList list = DataSync.GetSceneXmlData(Application.loadedLevelName);
            if (list != null)
            {
                for (int i = 0; i < list.Count; ++i)
                {                           
                }
            }
        }
        catch (System.Exception e)
        {
			Debug.LogError(e.Message);
        }
	}
	
	public bool IsLoadingDone()
	{
		if (s_async == null)
			return false;
		
		return s_async.isDone;
	}
	
	public void EnterScene(int nSceneID)
	{
		m_nCurSceneID = nSceneID;
		OnBeforeLoad();
		GameProcedure.Instance().Progress = 10;
		UIProgress.Instance().Show(UIProgress.TYPE.TYPE_ENTER, true);

        // Entering the scene that is already loaded skips loading and leaves s_async as it was.
        if (Application.loadedLevel == nSceneID)
        {
            OnAfterLoad();
            return;
        }
        {
            s_async = Application.LoadLevelAsync(nSceneID);
            // A load already complete is handled at once; the flag set there keeps Run from
            // handling it again.
            if (s_async.isDone)
            {
                OnAfterLoad();
            }
        }
	}


    //得到地形的高度
    public float GetHeight(int x, int z)
    {
        if (Terrain.activeTerrain == null)
            return 0;
        // Returns 0 when there is no active terrain.
        return Terrain.activeTerrain.SampleHeight(new Vector3(x, 0, z));	// 求x，z处的高度
    }   
    
    public Vector2 TransWorldPos2GridPos(int x, int z)
	{
		if (x >= 0)
			x = x;
		
		if (z >= 0)
			z = z;

		// Returns the coordinates unchanged.
		return new Vector2(x, z);
	}

    public bool FindSuitablePos(int nOccpyGrid, ref Vector2 vecPos)
    {
		// With the origin at (20, 20) the first window covers x 5 to 29 and y 25 down to 5,
		// scanned row by row from the top; the first free block wins and is written to vecPos as
		// (x, y).
		int nPosXBegin = (int)mVecOrginGrid.x - 15;
        int nPosXEnd = (int)mVecOrginGrid.x + 10;
        int nPosYBegin = (int)mVecOrginGrid.y - 15;
        int nPosYEnd = (int)mVecOrginGrid.y + 5;

        for (int i = nPosYEnd; i >= nPosYBegin; --i)
        {
            for (int j = nPosXBegin; j < nPosXEnd; ++j)
            {
                if (IsPosStand(j, i))
                    continue;
                
                if (IsPosOccpy(j, i, nOccpyGrid))
                    continue;

                vecPos.x = j;
                vecPos.y = i;
                return true;
            }

        }

        // Fallback scan over y 27 down to 1 and x 0 to 37; false only when neither pass finds a
        // free block.
        for (int i = 27; i > 0; --i)
        {
            for (int j = 0; j < 38; ++j)
            {
                if (IsPosStand(j, i))
                    continue;
                
                if (IsPosOccpy(j, i, nOccpyGrid))
                    continue;
                
                vecPos.x = j;
                vecPos.y = i;
                return true;
            }
        }
		return false;
    }

    /// <summary>
    /// 清除目标占位信息
    /// </summary>
    /// <param name="nXPos">X position.</param>
    /// <param name="nYPos">Y position.</param>
    /// <param name="nOccpyGrid">N occpy grid.</param>
    public void ClearPosOccpyInfo(int nXPos, int nYPos, int nOccpyGrid)
    {
        // Zeroes an n by n block starting at (x, y); indices outside 0 to 49 throw.
        for (int i = nXPos; i < (nXPos + nOccpyGrid); ++i)
        {
            for (int j = nYPos; j < (nYPos + nOccpyGrid); ++j)
            {
                mMapGrid[i, j] = 0;
            }
        } 
    }
    
    /// <summary>
    /// 重置当前地图信息
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < MAX_GRID; ++i)
        {
            for (int j = 0; j < MAX_GRID; ++j)
            {
                mMapGrid[i, j] = 0;
            }
        }
    }
    
    /// <summary>
    /// 当前位置是否站立着单位
    /// </summary>
    /// <returns><c>true</c>, if address unit standed, <c>false</c> otherwise.</returns>
    /// <param name="nXPos">N X position.</param>
    /// <param name="nYPos">N Y position.</param>
    public bool IsPosStand(int nXPos, int nYPos)
    {
        // Coordinates of 50 or more report empty rather than throwing; negative ones are not
        // checked.
        if (nXPos >= MAX_GRID || nYPos >= MAX_GRID)
            return false;
        
        return mMapGrid[nXPos, nYPos] > 0;
    }
    
    /// <summary>
    /// 该区域是否被占用
    /// </summary>
    /// <returns><c>true</c>, if pos occpy was ised, <c>false</c> otherwise.</returns>
    /// <param name="nXPos">N X position.</param>
    /// <param name="nYPos">N Y position.</param>
    /// <param name="nOccpyGrid">N occpy grid.</param>
    public bool IsPosOccpy(int nXPos, int nYPos, int nOccpyGrid)
    {
		// An origin below 0 or above 50 counts as occupied; otherwise the block is occupied if any
		// of its cells is, and a size of 0 or less is free.
		if (nXPos > MAX_GRID || nXPos < 0)
			return true;

		if (nYPos > MAX_GRID || nYPos < 0)
			return true;

        for (int i = nXPos; i < (nXPos + nOccpyGrid); ++i)
        {
            for (int j = nYPos; j < (nYPos + nOccpyGrid); ++j)
            {
                if (IsPosStand(i, j))
                    return true;
            }
        }
        return false;
    }
    
    /// <summary>
    ///  设置目标占位信息
    /// </summary>
    /// <param name="nXPos">N X position.</param>
    /// <param name="nYPos">N Y position.</param>
    /// <param name="nOccpyGrid">N occpy grid.</param>
    public void SetPosOccpyInfoEx(int nXPos, int nYPos, int nOccpyGrid)
    {
        // Marks the n by n block: (3, 4, 2) sets [3,4], [3,5], [4,4] and [4,5]. There is no bounds
        // check, so cells past 49 throw.
        for (int i = nXPos; i < (nXPos + nOccpyGrid); ++i)
        {
            for (int j = nYPos; j < (nYPos + nOccpyGrid); ++j)
            {
                mMapGrid[i, j] = 1;
            }
        }
    }   

    /// <summary>
    ///  设置目标占位信息
    /// </summary>
    /// <param name="nXPos">N X position.</param>
    /// <param name="nYPos">N Y position.</param>
    /// <param name="nOccpyGrid">N occpy grid.</param>
    public void SetPosOccpyInfo(int nXPos, int nYPos, int nOccpyGrid)
    {
		if (nXPos >= 0)
			nXPos = nXPos;
		
		if (nYPos >= 0)
			nYPos = nYPos;

        // Same block marking as SetPosOccpyInfoEx.
        for (int i = nXPos; i < (nXPos + nOccpyGrid); ++i)
        {
            for (int j = nYPos; j < (nYPos + nOccpyGrid); ++j)
            {
                mMapGrid[i, j] = 1;
            }
        }
    }
}	
