/*
 * Builds and shows one window for each tutorial step. Open builds the NGUI window from the loaded
 * prefab the first time it is called, fills in the title, text and picture from the step's
 * attributes, and then shows the window. OnOK hides the window and passes control back to the
 * Rookie tutorial, which resumes a paused battle or runs the win again.
 */
using UnityEngine;

/// <summary>
/// The battle tutorial window: a step's title, picture and text, and an OK button that calls
/// "OnBattleRookieOK".
/// </summary>
public class UIBattleRookie : UIBase
{
    private UILabel mTitle;
    private UILabel mDesc;
    private UITexture mPic;

    private static UIBattleRookie s_Instance = null;
    public static UIBattleRookie Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new UIBattleRookie();
            }
            return s_Instance;
        }
    }

    public override void Init()
    {
        GameObject obj = WWWLoader.Instance().GetResource<GameObject>("atlas", "window_battlerookie");
        mWnd = NGUITools.AddChild(MyGui.GetAnchor("Front_NormalCenter"), obj);
        mWnd.name = "window_battlerookie";
        MySync.DataSync.RecordUI(mWnd.transform);
        mTitle = MyGui.GetLabel("Label_title_battlerookie");
        mDesc = MyGui.GetLabel("Label_desc_battlerookie");
        mPic = MyGui.GetTexture("pic_battlerookie");
    }

    public void Open(MB.BattleRookieAttr attr)
    {
        // Init runs only on the first Open. The label and picture fields stay null until it has
        // run, so it must come before they are set below.
        if (mWnd == null)
        {
            Init();
        }
        mTitle.text = attr.title;
        mDesc.text = attr.desc;
        GameProcedure.SetBigTexture(mPic, attr.pic);
        mWnd.SetActive(true);
    }

    public void OnOK()
    {
        if (mWnd != null)
        {
            mWnd.SetActive(false);
        }
        // Rookie.OnOK is still called when no window was ever built, and it returns at once if no
        // step is current.
        Singleton<Rookie>.Instance.OnOK();
    }
}
