/*
 * Lazily created singleton for the window_gonggao board; Init must run before SetText, which sets
 * the label text and adds a widget collider to it.
 */
using UnityEngine;

class UIUpgradeBoard : UIBase
{

    public static readonly string strWnd = "window_gonggao";

    static UIUpgradeBoard s_Instance = null;
    public static UIUpgradeBoard Instance()
    {
        if( s_Instance == null )
        {
            s_Instance = new UIUpgradeBoard();
        }
        return s_Instance;
    }


    UILabel mLabel = null;     // 公告的UI组件

    public override void Init()
    {
        base.Init();
        mLabel = MyGui.GetLabel("text_gonggao");
    }

    public void SetText( string content )
    {
        mLabel.text = content;
        NGUITools.AddWidgetCollider(mLabel.gameObject);
    }
}
