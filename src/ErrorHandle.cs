/*
 * Sends exception text to a server log endpoint as a single GET request and polls that request
 * until it ends. A lazily created singleton keeps one request in flight at a time. HandleException
 * builds the URL and starts the request, while Run must be called repeatedly to notice that it has
 * finished or failed and free the slot. Reports that arrive while a request is pending are dropped
 * rather than queued.
 */
using UnityEngine;
using System.Collections;
using System;

public class ErrorHandle
{

    static ErrorHandle instance = null;
    private WWW www;
    /// <summary>
    /// This counter is static and is never reset, so it caps reports over the whole run.
    /// </summary>
    static private int mErrorCount;
    //construct
    ErrorHandle()
    {
        // A second construction only logs, and instance keeps pointing at the first object.
        if ( instance != null )
        {
            Debug.Log( "There is already an instance of GameHandler!" );
            return;
        }
        instance = this;
    }

    //singleton
    public static ErrorHandle Instance()
    {
        if ( instance == null )
        {
            new ErrorHandle();
        }
        return instance;
    }

    /// <summary>
    /// 手机异常给服务端
    /// </summary>
    /// <param name="strException"></param>
    public void HandleException( string strException )
    {
        if ( string.IsNullOrEmpty( strException ) )
        {
            return;
        }
        // The count is checked before it is incremented, so counts 0 through 100 pass and at most
        // 101 reports are sent.
        if( www != null || mErrorCount > 100 )
        {
            return;
        }

        mErrorCount ++;

        // Doubled single quotes become a double quote, then each backslash is doubled. For
        // example, a\b becomes a\\b before URI escaping.
        strException = strException.Replace( "''", "\"" );
        strException = strException.Replace( "\\", "\\\\" );
        string url = "http://127.0.0.1/m1/update";
        string strAccount = string.Empty;
        // When update info is available, the host and project path from GameProcedure replace the
        // default URL.
        if( GameProcedure.m_ProUpdate != null )
        {
            url = GameProcedure.m_ProUpdate.GetUpdateDNS() + GameProcedure.m_ProUpdate.GetProjectName() + "/update";
            strAccount = GameProcedure.GetAccount();
        }

        url += "/logerror.php?log=" + Uri.EscapeDataString( strException )
               + "&account=" + Uri.EscapeDataString( strAccount )
               + "&ver=" + Uri.EscapeDataString( GameProcedure.GetVersion() );
        www = new WWW( url );
    }

    public void HandleException( Exception e )
    {
        HandleException( e.ToString() );
    }

    public void Run()
    {
        if( www == null )
        {
            return;
        }

        // On a transport error the request is dropped so the next report can be sent.
        if( www.error != null && www.error.Length > 0 )
        {
            www = null;
            return;
        }

        // A finished request is cleared when the decoded reply is null, has no result key, or has
        // a result equal to "ok". A reply with any other result returns early and leaves www set.
        if( www.isDone )
        {
            byte[] bytes = www.bytes;
            Hashtable ret = (Hashtable)NGUIJson.jsonDecode( System.Text.UTF8Encoding.UTF8.GetString( bytes ) );
            if( ret != null )
            {
                if( ret.ContainsKey( "result" ) )
                {
                    string strResult = ret[ "result" ] as string;
                    if( strResult != "ok" )
                    {
                        return;
                    }
                }
            }

            www = null;
        }
    }
}
