/*
 * Declares the update, show and init contract for UI panels, plus the login-flow game states.
 */
using UnityEngine;
using MB;
using UniLua;

/// <summary>
/// UI接口
/// </summary>
public interface IUIInterface
{
	void Update();

	void Show(bool bShow);

	void Init();
}

// 游戏登陆状态
public enum GAMESTATE
{
	NONE = 0,
	LOGIN_STATE,
	CHARCREATE_STATE,
	CHARSEL_STATE,
	MAIN_STATE,
	ENTERSCENE_STATE,
	UPDATE_STATE,
};
