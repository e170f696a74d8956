/*
 * Keeps a registry of windows by name and opens or closes them by name, so OpenWnd and CloseWnd
 * can be bound to string commands. A window is initialised only when it is first shown. Closing a
 * window that was never initialised does nothing, and unregistered names are only logged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public static class UIManager
	{
        static Dictionary<string, UIBaseParam> mAllWnd = new Dictionary<string, UIBaseParam>();

        public static void OpenWnd(string strWnd)
        {
            ShowWnd(strWnd, true); 
        }
        public static void CloseWnd(string strWnd)
        {
            ShowWnd(strWnd, false);
        }
        // 因为需要延后加载UI,所以必须要先打开才能关闭
        public static void ShowWnd(string strWnd, bool b)
        {
            if (!mAllWnd.ContainsKey(strWnd))
            {
                Debug.LogError(strWnd + "not in uimanager!");
                return;
            }

            UIBaseParam	uiBase	=	mAllWnd[strWnd];

			if (!uiBase.wnd.isInit)
			{
				if (!b)
					return;
				
				uiBase.wnd.Init();
			}
            uiBase.wnd.Show(b);            
        }
        /// <summary>
        /// Uses InitEx and applies Show whatever b is. Being an iterator, it does nothing unless
        /// something iterates it, such as a Unity coroutine.
        /// </summary>
        public static IEnumerator ShowWndEx(UIBaseParam uiBase, bool b)
        {
			yield return uiBase.wnd.InitEx();
			uiBase.wnd.Show(b);
        }

        public static void RegWnd(string strWnd, UIBase obj)
        {
            // The first registration for a name wins, and a later object is neither named nor
            // stored.
            if (mAllWnd.ContainsKey(strWnd))
                return;

            obj.wndname = strWnd;
            mAllWnd.Add(strWnd, new UIBaseParam(obj));
        }
        public class UIBaseParam
        {
            public UIBase	wnd;
            public UIBaseParam(UIBase _wnd)
            {
                wnd = _wnd;
            }

        }
	}
}
