using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;

/// <summary>
/// The TCP link to the battle server. A message is framed, both ways, as a 4-byte big-endian length
/// and that many bytes of UTF-8 JSON (msg.MsgBattle).
/// </summary>
public class NetManager
{
    private static NetManager s_Instance;
    private TcpClient mClient;
    private List<byte> mRecv = new List<byte>();
    private byte[] mBuffer = new byte[4096];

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
        mRecv.Clear();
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

    // Called every frame; nothing to do without a link. Each whole message that came goes to
    // msg.MsgBattle.Process (which may end or renew the link); then a link the server closed ends the room.
    public void Process()
    {
        TcpClient client = mClient;
        if (client == null)
            return;
        bool bClosed = false;
        try
        {
            while (!bClosed && client.Client.Poll(0, SelectMode.SelectRead))
            {
                int nRead = client.Client.Receive(mBuffer);
                for (int i = 0; i < nRead; i++)
                {
                    mRecv.Add(mBuffer[i]);
                }
                bClosed = nRead == 0;
            }
        }
        catch (SocketException)
        {
            bClosed = true;
        }
        while (client == mClient && mRecv.Count >= 4)
        {
            int nLength = mRecv[0] << 24 | mRecv[1] << 16 | mRecv[2] << 8 | mRecv[3];
            if (mRecv.Count < 4 + nLength)
                break;
            string strMsg = Encoding.UTF8.GetString(mRecv.GetRange(4, nLength).ToArray());
            mRecv.RemoveRange(0, 4 + nLength);
            msg.MsgBattle.Process(strMsg);
        }
        if (bClosed && client == mClient)
        {
            Close();
            MBGame.Instance().Offline();
        }
    }
}
