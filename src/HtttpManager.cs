/*
 * Queues outgoing HTTP GET requests built from key/value pairs, sends them one at a time through
 * NGUITools.OpenURL, and turns JSON replies into Hashtables that are dispatched to C# message
 * handlers and to Lua. Callers fill a pending table with AddSendData, then SendMsg builds and
 * signs the query string and appends a node to the request list. Process runs receive, dispatch
 * and send in that order, and mbWait marks that the head node is in flight, so requests go out
 * strictly one after another. Replies wait in mListRecvMsg until ProcessListMsg exposes each one
 * through mHashTableRecv to GetIntKeyValue, GetStringKeyValue and LuaNetHttp.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Lazily created singleton reached through Instance; all queue, session and reply state lives in
/// the one instance.
/// </summary>
public class HtttpManager
{
    private const int SEC_RECONNECT = 60;

    private static HtttpManager _instance = null;

    public HtttpManager()
    {
        
    }

    /// <summary>
    /// The instance is created on the first call; because the constructor is public, any object
    /// built with new keeps its own separate queues and session.
    /// </summary>
    public static HtttpManager Instance()
    {
        if (_instance == null)
        {
            _instance = new HtttpManager();
        }
        return _instance;
    }

    /// <summary>
    /// Handle of the request currently in flight, or null when nothing is pending; ProcessRecvMsg
    /// polls it and clears it once a result or an error has been consumed.
    /// </summary>
    private WWW mWWW;
    /// <summary>
    /// Reply level being dispatched right now; ProcessListMsg moves it down each "othermsg" chain,
    /// so readers see only the current level, and it is set to null after a handler throws.
    /// </summary>
    public Hashtable mHashTableRecv;
    /// <summary>
    /// Parameters for the next SendMsg; ResetSendHashTable copies them into mHashTableLastSend,
    /// which RequestHttp consults for its rate check.
    /// </summary>
    private Hashtable mHashTableSend = new Hashtable();
    private Hashtable mHashTableLastSend = new Hashtable();
    private List<Hashtable> mListRecvMsg = new List<Hashtable>();
    /// <summary>
    /// Each entry is the lowercased key followed by the value, for example "action5"; SendMsg sorts
    /// and joins these to compute msgsign.
    /// </summary>
    private List<string> mListSendValue = new List<string>();

    private bool mbWait = false;
    /// <summary>
    /// Measured in Time.realtimeSinceStartup seconds; compared against the 7, 10, 30 and 300 second
    /// limits below.
    /// </summary>
    private float mfLastWaitTime = 0;

    /// <summary>
    /// FIFO queue whose element 0 is the request in flight or the next to send; a node leaves only
    /// on a reply, an error or a timeout drop.
    /// </summary>
    private List<HTTP_REQNODE> mListRequestList = new List<HTTP_REQNODE>();

    public bool mbReSend = true;

    private string mstrSessionID = string.Empty;
    private string mstruid = string.Empty;

    public string strSessionID
    {
        get { return mstrSessionID; }
        set { mstrSessionID = value; }
    }
    public string strUID
    {
        get { return mstruid; }
        // Parsing with long.Parse means a non-numeric uid throws here; "1234" sets idUser to 1234.
        set { mstruid = value; idUser = long.Parse(mstruid); }
    }

    public long idUser { get; private set; }

    public string m_strServer = string.Empty;

    private bool isProcessDone = false;

    public bool IsWaitReturn()
    {
        return mbWait;
    }
    public int GetTobeSendCount()
    {
        return mListRequestList.Count;
    }
    /// <summary>
    /// While waiting, an empty queue clears the wait flag. A head node with bWait false is dropped
    /// after more than 7 seconds, so the next call sends the following node; for example, a node
    /// sent at 100 is gone at 107.5. A head with bWait true is never dropped here. Instead, Lua
    /// OnWWWTimeOut fires after 30 seconds, or after 300 for the login LOGINGS action, and the
    /// timer restarts so it fires again each interval. While idle, the head URL is opened but stays
    /// in the queue until its result arrives.
    /// </summary>
    private void ProcessSendMsg()
    {
        if (mbWait)
        {
            if (mListRequestList.Count <= 0)
            {
                mbWait = false;
                return;
            }

            float fTimeInter = Time.realtimeSinceStartup - mfLastWaitTime;

            HTTP_REQNODE node = mListRequestList[0];

            if (!node.bWait && fTimeInter > 7.0f)
            {
                mListRequestList.RemoveAt(0);
                mbWait = false;
                return;
            }

            if (node.bWait)
            {
                if (node.MsgType == msg.CMsgHttp._MSG_LOGINSERVER && node.Action == (int)LOGINCMD.LOGINCMD_LOGINGS)//登录有长延时
                {
                    if (fTimeInter > 300f)
                    {
                        mfLastWaitTime = Time.realtimeSinceStartup;
                        LuaSystem.Instance().CallFunction("OnWWWTimeOut");
                    }
                }
                else if (fTimeInter > 30f)
                {
                    mfLastWaitTime = Time.realtimeSinceStartup;
                    LuaSystem.Instance().CallFunction("OnWWWTimeOut");
                }
            }
        }
        else
        {
            if (mListRequestList.Count <= 0)
            {
                return;
            }

            HTTP_REQNODE node = mListRequestList[0];
            mfLastWaitTime = Time.realtimeSinceStartup;
            mWWW = NGUITools.OpenURL(node.strURL);
            mbWait = true;
        }
    }
    /// <summary>
    /// Non-waiting requests are dropped on error and the wait flag is cleared for them. A waiting
    /// head is kept with mbWait still true, so ProcessSendMsg later reports it through
    /// OnWWWTimeOut, and ReSendMsg can open it again.
    /// </summary>
    private void OnWWWError(string strError)
    {
        Debug.LogError(strError);

        mWWW = null;
        if (mbWait)
        {
            if (mListRequestList.Count <= 0)
            {
                return;
            }
            HTTP_REQNODE node = mListRequestList[0];
            if (!node.bWait)
            {
                mbWait = false;
            }
        }

        for (int i = mListRequestList.Count - 1; i >= 0; i--)
        {
            HTTP_REQNODE node = mListRequestList[i];
            if (!node.bWait)
            {
                mListRequestList.RemoveAt(i);
            }
        }
    }
    /// <summary>
    /// Opens the URL directly, outside the queue, and replaces mWWW. Within 10 seconds of the last
    /// send while still waiting, the call is refused unless the last sent table had MsgType "1"
    /// with Action "13" or "14". If that table lacks either key, the call is not refused.
    /// </summary>
    public void RequestHttp(string strURL)
    {
        Debug.LogWarning(strURL);

        if (mbWait)
        {
            float fTimeInter = Time.realtimeSinceStartup - mfLastWaitTime;
            if (fTimeInter < 10.0f)
            {
                if (mHashTableLastSend.ContainsKey("MsgType") && mHashTableLastSend.ContainsKey("Action"))
                {
                    string strMsgType = mHashTableLastSend["MsgType"].ToString();
                    string strAction = mHashTableLastSend["Action"].ToString();
                    if (strMsgType != "1" || (strAction != "13" && strAction != "14"))
                    {
                        Debug.Log("Request too quick");
                        return;
                    }
                }
            }
        }

        mbWait = true;
        mfLastWaitTime = Time.realtimeSinceStartup;
        mWWW = NGUITools.OpenURL(strURL);
    }
    /// <summary>
    /// Lets a reply be injected without a network round trip. While a ProcessListMsg run is active,
    /// isProcessDone is false and the running loop picks the table up. Before the first
    /// ProcessListMsg run the flag also starts false, so the table waits for the next Process.
    /// </summary>
    public void SimilateMsg(Hashtable hashData)
    {
        mListRecvMsg.Add(hashData);

        if (isProcessDone)
        {
            ProcessListMsg();
        }
    }
    /// <summary>
    /// The isProcessDone flag stops handlers that call SimilateMsg from re-entering this loop. Each
    /// reply first clears the Lua wait state, then the inner loop handles one level and follows
    /// "othermsg". For example, {MsgType 4, othermsg {MsgType 1}} runs the mail handler and then
    /// the login handler. An exception abandons only the rest of that reply's chain.
    /// </summary>
    public void ProcessListMsg()
    {
        isProcessDone = false;
        while (mListRecvMsg.Count > 0)
        {
            mHashTableRecv = mListRecvMsg[0];
            mListRecvMsg.RemoveAt(0);
            LuaSystem.Instance().CallFunction("ClearWait");
            try
            {
                while (true)
                {
                    if (mHashTableRecv.ContainsKey("error"))
                    {
                        Debug.LogError("ErrorCode" + mHashTableRecv["error"]);
                    }
                    if (mHashTableRecv.ContainsKey("MsgType"))//是http协议
                    {
                        // Points LuaNetHttp's read cursor at this level before any handler reads
                        // from it.
                        LuaNetHttp.ResetLevel();
                        int nMsgType = GetIntKeyValue("MsgType");
                        msg.CMsgHttp Msg;
                        if (CreateMsg(nMsgType, out Msg))
                        {
                            Msg.Process();
                        }
                        // Lua receives every MsgType after the C# handler has run, including types
                        // that CreateMsg does not know.
                        LuaSystem.Instance().CallFunction_I("ProcessHttpMsg", nMsgType);
                    }

                    if (mHashTableRecv.ContainsKey("othermsg"))//有其他辅助协议
                    {
                        mHashTableRecv = mHashTableRecv["othermsg"] as Hashtable;
                        if (mHashTableRecv == null)
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                mHashTableRecv = null;
                Debug.Log("HandleHttpMsg failed!" + ex.Message);
                ErrorHandle.Instance().HandleException(ex);
            }
        }

        isProcessDone = true;
    }
    /// <summary>
    /// The error check comes before isDone, so a failed request goes to OnWWWError without waiting
    /// for completion. A null decode clears the Lua wait state and drops the head. A reply carrying
    /// "error" drops the head and is never queued, so no handler sees it, and this branch does not
    /// call ClearWait. A good reply drops the head and is queued for ProcessListMsg.
    /// </summary>
    public void ProcessRecvMsg()
    {
        if (mWWW == null)
        {
            return;
        }

        if (!string.IsNullOrEmpty(mWWW.error))
        {
            OnWWWError(mWWW.error);
            return;
        }

        if (!mWWW.isDone)
        {
            return;
        }

        byte[] data = mWWW.bytes;

        Hashtable ht = (Hashtable)NGUIJson.jsonDecode(Encoding.UTF8.GetString(data));
        if (ht == null)
        {
            Debug.LogError(Encoding.UTF8.GetString(data));
            LuaSystem.Instance().CallFunction("ClearWait");
            mbWait = false;
            if (mListRequestList.Count > 0)
            {
                mListRequestList.RemoveAt(0);
            }
            mWWW = null;
            return;
        }

        if (ht.ContainsKey("error"))
        {
            Debug.LogError("ErrorCode" + ht["error"]);
            mbWait = false;
            if (mListRequestList.Count > 0)
            {
                mListRequestList.RemoveAt(0);
            }
            mWWW = null;
            return;
        }

        mbWait = false;
        if (mListRequestList.Count > 0  )
        {
            mListRequestList.RemoveAt(0);
        }
        mListRecvMsg.Add(ht);
        mWWW = null;
    }

    /// <summary>
    /// Receiving first lets a reply that finished this call be dispatched immediately. Because it
    /// clears mbWait, the next queued request can also go out in the same call.
    /// </summary>
    public void Process()
    {
        ProcessRecvMsg();
        ProcessListMsg();
        ProcessSendMsg();
    }



    /// <summary>
    /// Only types 1, 3 and 4 have C# handlers. Other types return false with Msg null, and the
    /// subclass Create rejects an instance whose type does not match.
    /// </summary>
    private bool CreateMsg(int nMsgType, out msg.CMsgHttp Msg)
    {
        switch (nMsgType)
        {
            case msg.CMsgHttp._MSG_LOGINSERVER:
                {
                    Msg = new msg.CMsgLoginHttp();
                    break;
                }
            case msg.CMsgHttp._MSG_MAIL:
                {
                    Msg = new msg.CMsgMailHttp();
                    break;
                }
            case msg.CMsgHttp._MSG_REPETION:
                { 
                    Msg=new msg.CMsgRepetitionHttp();
                    break;
                }
            default:
                {
            
                    Msg = null;
                    return false;
                 }
        }
        return Msg.Create(nMsgType);
    }
    /// <summary>
    /// A null table or a missing key logs an error and yields 0. Double values are truncated toward
    /// zero, so 3.9 gives 3. String values go through int.Parse, which throws on non-numeric text,
    /// and ProcessListMsg catches that.
    /// </summary>
    public int GetIntKeyValue(string strKey)
    {
        if (mHashTableRecv == null)
        {
            Debug.LogError("Hashtable is null:");
            return 0;
        }

        if (!mHashTableRecv.ContainsKey(strKey))
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return 0;
        }
        if (mHashTableRecv[strKey] is string)
            return int.Parse(mHashTableRecv[strKey] as string);
        else if (mHashTableRecv[strKey] is double)
            return (int)(double)mHashTableRecv[strKey];
        else
            return int.Parse(mHashTableRecv[strKey] as string);
    }
    /// <summary>
    /// Returns null for a missing table or key, so callers such as the login handler can keep their
    /// previous values. Doubles come back through ToString.
    /// </summary>
    public string GetStringKeyValue(string strKey)
    {
        if (mHashTableRecv == null)
        {
            Debug.LogError("Hashtable is null");
            return null;
        }

        if (!mHashTableRecv.ContainsKey(strKey))
        {
            Debug.LogError("Hashtable has not key:" + strKey);
            return null;
        }

        if (mHashTableRecv[strKey] is string)
            return mHashTableRecv[strKey] as string;
        else if (mHashTableRecv[strKey] is double)
            return mHashTableRecv[strKey].ToString();
        else
            return mHashTableRecv[strKey] as string;

    }

    /// <summary>
    /// Keeps a copy of what was just sent for the RequestHttp throttle, then empties the pending
    /// data for the next message.
    /// </summary>
    public void ResetSendHashTable()
    {
        mHashTableLastSend.Clear();
        foreach (DictionaryEntry kv in mHashTableSend)
        {
            mHashTableLastSend[kv.Key] = kv.Value;
        }
        mHashTableSend.Clear();
        mListSendValue.Clear();
    }

    /// <summary>
    /// CMsgHttp.Init calls this, so constructing any message object discards parameters that were
    /// added but not yet sent.
    /// </summary>
    public void ClearSendHashTable()
    {
        mHashTableSend.Clear();
        mListSendValue.Clear();
    }

    /// <summary>
    /// Drops queued requests, unhandled replies and the in-flight handle. mbWait is left as it is,
    /// and the next ProcessSendMsg clears it because the queue is now empty.
    /// </summary>
    public void CancelReSendMsg()
    {
        mWWW = null;
        mHashTableSend.Clear();
        mHashTableLastSend.Clear();
        mListRecvMsg.Clear();
        mListSendValue.Clear();
        mListRequestList.Clear();
    }
    /// <summary>
    /// Clearing mbWait before ProcessSendMsg forces the queue head to be opened again. StartWait
    /// runs only if something was actually sent and bWait was requested.
    /// </summary>
    public void ReSendMsg(bool bWait)
    {
        mHashTableSend.Clear();
        mListSendValue.Clear();
        mbWait = false;
        ProcessSendMsg();
        if (bWait && mbWait)
        {
            LuaSystem.Instance().RunScript("StartWait()");
            GameProcedure.m_ProMain.ResetKeepAliveTime();
        }
    }

    /// <summary>
    /// Replacing a key first removes its old signature entry. Adding ("Action","2") and then
    /// ("Action","5") leaves only "action5" in the list. Table keys are case-sensitive, while
    /// signature entries are lowercased.
    /// </summary>
    public void AddSendData(string strKey, string strValue)
    {
        if (mHashTableSend.ContainsKey(strKey))
        {
            mListSendValue.Remove(strKey.ToLower() + mHashTableSend[strKey]);
            mHashTableSend[strKey] = strValue;
        }
        else
        {
            mHashTableSend.Add(strKey, strValue);
        }
        string strListValue = strKey.ToLower() + strValue;
        mListSendValue.Add(strListValue);
    }

    /// <summary>
    /// With no pending data nothing is queued. Query order follows Hashtable enumeration, while the
    /// signature uses the sorted list, so order does not affect msgsign. Values are URL-encoded in
    /// the query but signed raw. Session id, uid and msgsign are added only when a session id is
    /// set. For example, MsgType 4, Action 1, session "s" and uid "7" sort to action1, msgtype4,
    /// sessionids, uid7, which are joined and hashed.
    /// </summary>
    public void SendMsg(bool bWait)
    {
        if (mHashTableSend.Count <= 0)
        {
            return;
        }

        int nIndex = 0;

        string strWWW = m_strServer + "m1/ProcessHttpRequest.php?";

        foreach (DictionaryEntry de in mHashTableSend)
        {
            string strTemp = string.Empty;
            if (nIndex > 0)
            {
                strTemp = "&" + de.Key + "=" + GameProcedure.UrlEncode(de.Value.ToString());
            }
            else
            {
                strTemp = de.Key + "=" + GameProcedure.UrlEncode(de.Value.ToString());
            }
            strWWW += strTemp;
            nIndex++;
        }

        string strListValue = string.Empty;
        if (!string.IsNullOrEmpty(mstrSessionID))
        {
            if (nIndex > 0)
            {
                strWWW += "&sessionid=" + mstrSessionID + "&uid=" + mstruid;
            }
            else
            {
                strWWW += "sessionid=" + mstrSessionID + "&uid=" + mstruid;
            }
            mListSendValue.Add("sessionid" + mstrSessionID);
            mListSendValue.Add("uid" + mstruid);
            mListSendValue.Sort();
            for (int i = 0; i < mListSendValue.Count; i++)
            {
                strListValue += mListSendValue[i];
            }
            string strMd5 = GameProcedure.GetMd5String(strListValue);
            strWWW += "&msgsign=" + strMd5;
        }

        // StartWait runs here, but the request only leaves when a later Process reaches
        // ProcessSendMsg.
        if (bWait)
        {
            LuaSystem.Instance().RunScript("StartWait()");
            GameProcedure.m_ProMain.ResetKeepAliveTime();
        }

        HTTP_REQNODE httpNode = new HTTP_REQNODE();
        httpNode.bWait = bWait;
        httpNode.strURL = strWWW;
        if (mHashTableSend.ContainsKey("MsgType"))
        {
            // int.Parse throws if MsgType or Action is not numeric text; a key that is absent
            // leaves the constructor's 0.
            httpNode.MsgType = int.Parse(mHashTableSend["MsgType"] as string);
        }
        if (mHashTableSend.ContainsKey("Action"))
        {
            httpNode.Action = int.Parse(mHashTableSend["Action"] as string);
        }
        mListRequestList.Add(httpNode);

        ResetSendHashTable();
    }

}
/// <summary>
/// One queued request. bWait chooses between being dropped after 7 seconds and repeated
/// OnWWWTimeOut callbacks, and MsgType and Action select the longer login timeout.
/// </summary>
public class HTTP_REQNODE
{
    public HTTP_REQNODE()
    {
        MsgType = 0;
        Action = 0;
    }
    public bool bWait { get; set; }
    public string strURL { get; set; }
    public string strSign { get; set; }
    public int MsgType { get; set; }
    public int Action { get; set; }
}
