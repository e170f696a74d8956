/// <summary>
/// Runs the scene-loading state. EnterScene stores the target x and z, switches GameProcedure to
/// this state and asks WorldManager to load the scene and place the arrival at (x, 0, z); while the
/// state is active, Run drives WorldManager each frame. When loading finishes, OnSceneLoadFinished
/// moves on to the main state only if Init has set the first-entry flag, which starts false and is
/// not cleared in this class.
/// </summary>
public class GamePro_EnterScene : IGameState
{
    public GamePro_EnterScene()
    {
    }

    public bool Init()
    {
        m_bIsFirstEnterGame = true;

        return true;
    }

    public float GetEnterPosX()
    {
        return m_fPosX;
    }

    public float GetEnterPosZ()
    {
        return m_fPosZ;
    }

    #region IGameState

    public override GAMESTATE GetStateType()
    {
        return GAMESTATE.ENTERSCENE_STATE;
    }

    public override void Enter()
    {
    }

    public override void Exit()
    {
    }

    public override void Run()
    {
        WorldManager.Instance().Run();
    }

    #endregion

    #region Scene

    public void EnterScene(int nSceneID, float x, float z)
    {
        m_fPosX = x;
        m_fPosZ = z;

        GameProcedure.Instance().ChangeState(this);
        WorldManager.Instance().EnterScene(nSceneID);
        
        WorldManager.Instance().SetNextLoadFinishPos(new UnityEngine.Vector3(x, 0, z));
    }

    public void OnSceneLoadFinished()
    {
        if (m_bIsFirstEnterGame)
        {
            GameProcedure.Instance().ChangeState(GameProcedure.m_ProMain);
        }
    }

    #endregion

    # region Protected Members

    float m_fPosX;
    float m_fPosZ;
    bool m_bIsFirstEnterGame = false;

    #endregion
}
