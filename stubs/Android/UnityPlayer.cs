// Stand-in for the device's Java side (Unity player and the game's activity), reached by AndroidJavaClass by class name.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.unity3d.player
{
    public static class UnityPlayer
    {
        /// <summary>
        /// In Unity, the Java UnityPlayer.currentActivity is the running Android activity. In this
        /// stub it is a plain object created when the class is first used, so every caller shares
        /// its login state and session unless the field is replaced.
        /// </summary>
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();
    }

    // The activity on a device with no store: sign-in gives a local player, billing completes no purchase,
    // the publisher's pages open in the browser.
    public class UnityPlayerActivity
    {
        const string LivechatURL = "http://livechat.example/mobile/livesupport.php?gid=YOUR_GAME_ID&username=&game_info=&uid=";

        // Pay items the store reports; a device stand-in has none unless a test adds them.
        public static readonly List<string> payItems = new List<string>();

        bool m_login;
        string m_session = "";

        public string GetInternalStoragePath()
        {
            return Application.persistentDataPath;
        }

        public string GetExternalStoragePath()
        {
            return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "sdcard")).FullName;
        }

        public void Login()
        {
            m_login = true;
            m_session = Guid.NewGuid().ToString("N");
            Debug.Log("device: local player signed in as " + GetUID());
        }

        public bool IsLogin()
        {
            return m_login;
        }

        public int GetLoginErrorCode()
        {
            return 0;
        }

        public string GetUID()
        {
            return m_login ? "local" + SystemInfo.deviceUniqueIdentifier : "";
        }

        public string GetSession()
        {
            return m_session;
        }

        public bool isBinded()
        {
            return false;
        }

        public bool isChanging()
        {
            return false;
        }

        public bool isReChanging()
        {
            return false;
        }

        public void showGoogleAccount()
        {
            Debug.Log("device: no account service");
        }

        public void ShowBindGoogle()
        {
            Debug.Log("device: no account service");
        }

        public void loginGoogleAccount()
        {
            Debug.Log("device: no account service");
        }

        public void Charge_JALVEDOR(string server, string role, string amount)
        {
            Debug.Log("device: purchase of " + amount + " not completed (no store)");
        }

        public void freshJALVEDORPayItem()
        {
            Debug.Log("device: pay items " + payItems.Count);
        }

        public int GetPayItemNum()
        {
            return payItems.Count;
        }

        public string GetPayItem(int index)
        {
            return index >= 0 && index < payItems.Count ? payItems[index] : "";
        }

        public void SetNextNotice(int seconds)
        {
            Debug.Log("device: notice in " + seconds + " s");
        }

        public void StartWebView(string url, string title)
        {
            Debug.Log("device: web view " + title);
            Application.OpenURL(url);
        }

        public bool isWebViewDone()
        {
            return true;
        }

        public void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        public string GetForumURL()
        {
            return "http://forum.publisher.example/";
        }

        public string GetLivechatURL()
        {
            return LivechatURL + GetUID();
        }

        public string GetPaymentLivechatURL()
        {
            return LivechatURL + GetUID() + "&topic=payment";
        }

        public string GetServiceURL()
        {
            return "http://www.publisher.example/service/";
        }

        // What Android answers to apps for the MAC address since version 6.
        public string GetMac()
        {
            return "02:00:00:00:00:00";
        }

        public bool InstalAPK(string file)
        {
            Debug.Log("device: install " + file);
            return File.Exists(file);
        }

        public static bool isNetworkAvailable()
        {
            return true;
        }

        public static void tipNetworkUnavailable()
        {
            Debug.Log("device: network unavailable");
        }

        public static void OnEvent(string name, string value)
        {
            Debug.Log("device: event " + name + " " + value);
        }

        public static void LauchNavator(string url)
        {
            Application.OpenURL(url);
        }
    }
}
