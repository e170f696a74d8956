/*
 * Runs the character-creation state. Enter fills the pending name with the login account and asks
 * the UI to open the creation window. The UI may then request a random name or a preview model,
 * and CreateRole passes the current m_strName on to GameProcedure. m_Avatar holds the preview
 * model that ChangeAvatar builds, and Exit destroys it.
 */
using UnityEngine;

public class GamePro_CharCreate : IGameState
{
    public string m_strName = string.Empty;
    public byte m_ucSex = 1;
    public byte m_ucProfession = 1;
    private CAvatar m_Avatar = new CAvatar();
    public string mstrRandname = string.Empty;
    public GamePro_CharCreate()
    {

    }

    /// <summary>
    /// Only the name and profession are stored; m_ucSex keeps its value of 1.
    /// </summary>
    public void SetRoleCreateInfo(string strName, byte profession)
    {
        m_strName = strName;
        m_ucProfession = profession;
    }
    public void SetRandomName(string strName) { mstrRandname = strName; }
    public string GetRandomName() { return mstrRandname; }
    public float mfLastSendTime;

    public bool Init()
    {
        return true;
    }

    #region IGameState

    public override GAMESTATE GetStateType()
    {
        return GAMESTATE.CHARCREATE_STATE;
    }

    public override void Enter()
    {
        m_strName = GameProcedure.m_ProLogin.GetAccount();
        GameProcedure.ProcessUIEvent(UI_CMD.UI_CMD_CREATEROLE, 0, 0);
        Debug.Log("Enter GamePro_CharCreate");
    }

    public override void Exit()
    {
        // The preview model is destroyed and the window hidden on exit so they do not stay in the scene.
        m_Avatar.Destroy();
        UIRoleCreate.Instance().SetVisiable(false);
        Debug.Log("Exit GamePro_CharCreate");
    }

    public override void Run()
    {
    }

    #endregion

    #region Send Msg

    public bool CreateRole()
    {
        GameProcedure.CreateRole(m_strName);
        return true;
    }

    public void CreateRandomName()
    {
        // Throttles requests to one per half second; because mfLastSendTime starts at 0, requests
        // made in the first 0.5 s after startup are also ignored.
        if ((Time.realtimeSinceStartup - mfLastSendTime) < 0.5f) return;

        mfLastSendTime = Time.realtimeSinceStartup;
        // The int overload of Random.Range excludes its upper bound, so names run from Player1000
        // to Player9999.
        SetRandomName("Player" + Random.Range(1000, 10000));
        GameProcedure.ProcessUIEvent(UI_CMD.UI_CMD_RANDOMNAME, 0, 0);
    }

    public void ChangeToRoleSel()
    {
        GameProcedure.Instance().ChangeState(GameProcedure.m_ProCharSel);
    }

    public void ChangeAvatar(AvatarIO avatarIO, int nClass, int nSex, string strModelName)
    {
        // When CreateModel yields no object, no transform or animation setup is done.
        GameObject Obj = m_Avatar.CreateModel(strModelName);
        if (Obj)
        {
            Obj.transform.position = Vector3.zero;
            Obj.transform.rotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
            Obj.transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

            BaseAnimator ani = Obj.GetComponent<BaseAnimator>();
            // The animator is added only when the model lacks one, so a model that already carries
            // one keeps it.
            if (ani == null)
                ani = Obj.AddComponent("BaseAnimator") as BaseAnimator;

            ani.AddAnimation("attack", 0);
            Animation anim = ani.GetComponent<Animation>();
            anim["attack"].wrapMode = WrapMode.Once;
            anim["idle"].wrapMode = WrapMode.PingPong;

            ani.AddAnimation("idle", 1.33f);
        }
    }

    #endregion
}
