/*
 * Lazily created singleton that holds the main player and main building IDs and the scene root
 * objects. It hides or shows those roots, the camera and the terrain as play moves into and out of
 * a fight. The constructor calls Init, so the MyRoot GameObject exists from the first Instance
 * call onward. Leaving the main state tears down the target root and then clears world, data pool
 * and UI garbage state.
 */
using UnityEngine;

public class ObjectManager 
{

/// <summary>
/// Fixed ID bases. Some of them, such as ID_GEMBOX, are added to an index to form an object ID.
/// </summary>
public const int ID_NPC_START = 100000;
public const int ID_MONSTER_START = 200000;
public const int ID_PET             = 300000;
public const int ID_HOMEObject      = 400000;
public const int ID_NEW_BUILDING    = 999999;	// 正在新建的建筑
public const int ID_GEMBOX          = 100000000;

static ObjectManager instance;

private int m_MainPlayerID;
private int m_MainBuildingID;

private GameObject m_ObjMyRoot;
private GameObject m_ObjTargetRoot;
private GameObject m_ObjAutoRoot;
    //construct
    ObjectManager()
    {
        // A duplicate construction returns before Init, so only the first instance creates a
        // MyRoot.
        if ( instance != null )
        {
            Debug.Log( "There is already an instance of GameHandler!" );
            return;
        }
        instance = this;
        Init();
    }
    public GameObject MyRoot()
    {
        return m_ObjMyRoot;
    }
    public GameObject TargetRoot()
    {
        return m_ObjTargetRoot;
    }

    public int GetMainBuildingID()
    {
        return m_MainBuildingID;
    }

    public void SetMainBuildingID(int idPlayer)
    {
        m_MainBuildingID = idPlayer;
    }

    public int GetPlayerID()
    {
        return m_MainPlayerID;
    }

    public void SetPlayerID( int idPlayer )
    {
        m_MainPlayerID = idPlayer;
    }

    
    public void DelObject( int nIDObj )
    {
    }
	
	public void OnMonsterDead( int nIDObj )
	{
	    DelObject( nIDObj );
	}
	
	public void Init()
	{
		m_ObjMyRoot = new GameObject("MyRoot");
	}
	
    public void OnSceneLoadFinished()
    {
        // This forces a full, blocking garbage collection each time it is called.
        System.GC.Collect();
    }

    public GameObject GetBattleArenaObj()
    {
        return null;
    }

	//singleton instance
	public static ObjectManager Instance()
	{
	    if(instance == null)
		    new ObjectManager();
	    return instance;
	}


    public void DeleteGemBox( int nIndex )
    {
        // The gem box index is shifted by ID_GEMBOX, so index 3 becomes object ID 100000003.
        DelObject( nIndex + ID_GEMBOX );
    }
	
    public void Tick()
    {
    }
    public void ShowMyRoot( bool bShow )
    {
        // Both branches amount to MyRoot().SetActive(bShow).
        if ( bShow )
        {
            MyRoot().SetActive( true );
        }
        else
        {
            MyRoot().SetActive( false );
        }
    }
    public void OnExitMainState()
    {
        if ( m_ObjTargetRoot != null )
        {
            // Unity's Destroy takes effect at the end of the frame. Nulling the field at once
            // makes the later null checks in the fight handlers skip this root.
            GameObject.Destroy( m_ObjTargetRoot );
            m_ObjTargetRoot = null;
        }

        WorldManager.Instance().Reset();
        CDataPool.Instance().Clear();

        UIGarbage.Clear();
    }
    public void OnEnterFight()
    {
        GameHandler.GetMusicHandler().UnLoadMusic( (int)MUSIC_SEQ.START );
        // MyRoot is hidden unconditionally. The target root is hidden only if it exists.
        MyRoot().SetActive( false );
        if( m_ObjTargetRoot != null )
        {
            m_ObjTargetRoot.SetActive( false );
        }
        m_ObjAutoRoot.SetActive( false );
        // Instance() is tested through its bool conversion before the camera object and terrain
        // are touched.
        if ( GameCamera.Instance() )
        {
            if(GameCamera.Instance().gameObject)
            {
                GameCamera.Instance().gameObject.SetActive( false );
            }
            if ( GameCamera.Instance().ObjTerrain != null )
            {
                GameCamera.Instance().ObjTerrain.SetActive( false );
            }
        }
    }

    public void OnExitFight()
    {
        GameHandler.GetMusicHandler().Play( (int)MUSIC_SEQ.MENU );
        if ( GameCamera.Instance() )
        {
            GameCamera.Instance().gameObject.SetActive( true );
            if ( GameCamera.Instance().ObjTerrain != null )
            {
                GameCamera.Instance().ObjTerrain.SetActive( true );
            }
        }
        m_ObjAutoRoot.SetActive( true );
        // When a target root exists, it is re-shown instead of MyRoot, so MyRoot stays hidden.
        // Otherwise MyRoot is shown.
        if( m_ObjTargetRoot != null )
        {
            m_ObjTargetRoot.SetActive( true );
        }
        else
        {
            MyRoot().SetActive( true );
        }
    }

    public void OnMovedView( bool bMovedView )
    {
    }

    public void OnGameObjectClicked( GameObject Obj )
    {
        // Only objects carrying a UIMessage are forwarded as an OnClick notification through
        // UICamera. All others are ignored.
        if ( Obj.GetComponent<UIMessage>() != null )
        {
            UICamera.Notify( Obj, "OnClick", true );
            return;
        }
    }

    public static void ShowConfirmUI( bool bVal )
    {
        // The flag is passed as 1 or 0 in the first integer argument, with 0 in the second.
        GameProcedure.ProcessUIEvent( UI_CMD.UI_CMD_SHOW_BUILDINGCONFIRM, bVal ? 1 : 0, 0 );
    }
}
