using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// The TCP link to the battle server. A message is framed as a 4-byte big-endian length and that
/// many bytes of UTF-8 JSON (msg.MsgBattle).
/// </summary>
public class NetManager
{
    private static NetManager s_Instance;
    private TcpClient mClient;

    public static NetManager Instance()
    {
        if (s_Instance == null)
            s_Instance = new NetManager();
        return s_Instance;
    }

    public bool Connect(string strIP, int nPort)
    {
        Close();
        try
        {
            mClient = new TcpClient();
            mClient.Connect(strIP, nPort);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError("NetManager.Connect: " + e.Message);
            Close();
            return false;
        }
    }

    private void Close()
    {
        if (mClient != null)
            mClient.Close();
        mClient = null;
    }

    public void SendMsg(string strMsg)
    {
        if (mClient == null)
            return;
        byte[] body = Encoding.UTF8.GetBytes(strMsg);
        byte[] head = BitConverter.GetBytes(IPAddress.HostToNetworkOrder(body.Length));
        try
        {
            NetworkStream stream = mClient.GetStream();
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
        }
        catch (Exception e)
        {
            Debug.LogError("NetManager.SendMsg: " + e.Message);
            Close();
            MBGame.Instance().Offline();
        }
    }

    // Called every frame; nothing to do without a link. A link the server closed ends the room.
    public void Process()
    {
        if (mClient == null)
            return;
        Socket socket = mClient.Client;
        if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
        {
            Close();
            MBGame.Instance().Offline();
        }
    }
}
