/*
 * Registers windows with UIManager and binds named callbacks with FunctionDefinder, so XML or UI
 * events can call them by string. Init registers the windows before the functions. The Define_S,
 * Define_SB and Define_I variants match handlers taking a string, a string and a bool, or an int.
 */
using NGUIPlus;

public class UIFunction
{
    public UIFunction()
    {
    }

    public static void Init()
    {
        RegWnd();
        RegFunction();
    }

    public static void RegWnd()
    {
        // Instance() here creates each window singleton if needed, and the registered name comes
        // from its strWnd.
        UI.UIManager.RegWnd(CUIConfirmEx.strWnd, CUIConfirmEx.Instance());
        UI.UIManager.RegWnd(UIUpgradeBoard.strWnd, UIUpgradeBoard.Instance());
    }

    public static void RegFunction()
    {
        FunctionDefinder.Define_S("OpenWnd", new FunctionS(UI.UIManager.OpenWnd));
        FunctionDefinder.Define_S("CloseWnd", new FunctionS(UI.UIManager.CloseWnd));
        FunctionDefinder.Define_SB("ShowWnd", new FunctionSB(UI.UIManager.ShowWnd));

        // These bind methods on the CUIConfirmEx instance that exists at registration time.
        FunctionDefinder.Define("CUIConfirmEx:OnOK", CUIConfirmEx.Instance().OnOK);
        FunctionDefinder.Define("CUIConfirmEx:OnCancel", CUIConfirmEx.Instance().OnCancel);

        FunctionDefinder.Define("OpenEntrancePage",	GameProcedure.OpenEntrancePage);

        FunctionDefinder.Define_I("EnterMap", MBGame.Enter);
        FunctionDefinder.Define("ExitMap", MBGame.ExitMap);
        FunctionDefinder.Define("BeginBattle", MBGame.BeginBattle);
        FunctionDefinder.Define_I("UIBattle_OnClick", MBUIBattle.Instance.OnClick);
        FunctionDefinder.Define("UIBattle_OnPressed", MBGame.OnPressed);
        FunctionDefinder.Define("UIBattle_OnDrag", MBGame.OnDrag);
        FunctionDefinder.Define("UIBattle_OnUnPressed", MBGame.OnUnPressed);

        FunctionDefinder.Define("OnBattleRookieOK", UIBattleRookie.Instance.OnOK);
    }
}
