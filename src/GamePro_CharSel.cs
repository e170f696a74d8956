/*
 * Runs the character-selection state, which tries to enter the game as soon as it is entered.
 * SendEnterGameMsg ignores any index at or above m_iCharacterCount, which starts at 0 and is reset
 * by ClearCharacter, so Enter's request for index 0 does nothing until the count is raised. A
 * valid index is recorded, and the current level is entered at (0, 0).
 */
using UnityEngine;

public class GamePro_CharSel : IGameState
{
    public const int MAX_CHARACTER = 4;

    public int m_nCurEnterIndex = 0;
    public int m_iCharacterCount = 0;

    public GamePro_CharSel()
    {

    }

    public bool Init()
    {
        return true;
    }

    #region IGameState

    public override GAMESTATE GetStateType()
    {
        return GAMESTATE.CHARSEL_STATE;
    }

    public override void Enter()
    {
        SendEnterGameMsg(0);

        Debug.Log("Enter GamePro_CharSel");
    }

    public override void Exit()
    {
        Debug.Log("Exit GamePro_CharSel");
    }

    public override void Run()
    {
    }

    #endregion

    #region Character

    public void ClearCharacter()
    {
        m_iCharacterCount = 0;
    }

    public int GetEnterIndex()
    {
        return m_nCurEnterIndex;
    }

    public void SendEnterGameMsg(int nIndex)
    {
        if (nIndex >= m_iCharacterCount)
            return;

        m_nCurEnterIndex = nIndex;
        GameProcedure.m_ProEnterScene.EnterScene(Application.loadedLevel, 0, 0);
    }

    #endregion
}
